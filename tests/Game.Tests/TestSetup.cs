using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Tests share the engine's and the game's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the Player's game scene on fresh in-memory prefs and runs its first frame, in which
/// GameController builds the Scene. mHeard collects the clips played and the lines logged. Dispose
/// stops the level, which drops a pending death handler.
/// </summary>
public abstract class SceneTest : IDisposable {
    protected readonly List<string> mHeard = new List<string>();

    protected SceneTest() {
        PlayerPrefs.SetPath(null);
        SkinState.ResetPendingSkin();
        RvService.Instance.SetRvAvailable(true);
        AudioSource.OnPlayed += OnPlayed;
        Debug.OnLogged += mHeard.Add;
        GameScene.Load();
        Commands.Wait(1);
    }

    protected Scene Scene {
        get { return GameRunController.Scene; }
    }

    protected GameRunController GameRunController {
        get { return GameScene.Get<GameRunController>("GameRunController"); }
    }

    private void OnPlayed(AudioSource source, AudioClip clip) {
        mHeard.Add(clip.name);
    }

    public void Dispose() {
        AudioSource.OnPlayed -= OnPlayed;
        Debug.OnLogged -= mHeard.Add;
        GameRunController.StopLevel();
    }
}
