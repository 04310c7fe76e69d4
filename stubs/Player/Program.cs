// Stand-in for the engine's player: loads the game scene (or, with the argument TestScene, the test
// scene), reads one command a line from standard input and prints what a screen would show.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
    private static readonly List<string> smSounds = new List<string>();

    public static int Main(string[] args) {
        var isTestScene = args.Length > 0 && args[0] == "TestScene";
        if (isTestScene) {
            GameScene.LoadTestScene();
        } else {
            GameScene.Load();
        }
        AudioSource.OnPlayed += OnPlayed;
        Console.WriteLine("Commands: tap, hold N, wait N, press OBJECT METHOD [ARG], drag OBJECT DX [FRAMES], click X Y [TEXT], video on|off, quit");
        Commands.Wait(1);
        if (!isTestScene) {
            Subscribe();
        }
        PrintScreen(isTestScene);

        string line;
        while ((line = Console.ReadLine()) != null) {
            Console.WriteLine("> " + line);
            try {
                if (!Commands.Execute(line)) {
                    break;
                }
            } catch (Exception exception) {
                Console.WriteLine("error: " + (exception.InnerException ?? exception).Message);
            }
            PrintScreen(isTestScene);
        }
        return 0;
    }

    /// <summary>
    /// Events a player would notice are printed as they happen; the scene exists after the first
    /// frame, when GameController.Start has built it.
    /// </summary>
    private static void Subscribe() {
        var gameRunController = GameScene.Get<GameRunController>("GameRunController");
        var scene = gameRunController.Scene;
        gameRunController.OnLevelStarted += mode => Console.WriteLine("level " + (ProfileState.CurrentLevel + 1) + " started (" + mode + ")");
        gameRunController.OnLevelSuccessful += () => Console.WriteLine("level successful");
        gameRunController.OnLevelFailed += () => Console.WriteLine("level failed");
        gameRunController.OnGameOver += () => Console.WriteLine("game over, best level " + ProfileState.BestLevel);
        gameRunController.OnGameCancelled += () => Console.WriteLine("level cancelled");
        scene.GetSystem<KillSystem>().OnPlayerKilled += info => Console.WriteLine("runner killed by " + info.obstacleType + " #" + info.obstacleIndex);
        scene.GetObject<LevelProgress>().OnComplete += level => Console.WriteLine("ring full");
        scene.GetObject<LevelColors>().OnColorsChanged += () => {
            var colors = scene.GetObject<LevelColors>();
            Console.WriteLine("colours " + colors.Color1 + " " + colors.Color2 + " shadow " + colors.ShadowColor + ", radius " + scene.GetObject<LevelShape>().Radius);
        };
        scene.GetObject<Narrative>().OnNarrativeChanged += () => {
            var narrative = scene.GetObject<Narrative>();
            Console.WriteLine("narrative: \"" + narrative.Text + "\" " + narrative.Subtext + " [" + narrative.Icon + "]");
        };
        PopupManager.Instance.OnPopupOpened += () => Console.WriteLine("popup opened");
        PopupManager.Instance.OnAllPopupsClosed += () => Console.WriteLine("all popups closed");
        Statistics.Instance.OnTotalDeathCountChanged += count => Console.WriteLine("statistics: deaths " + count);
        Statistics.Instance.OnReviveCountChanged += count => Console.WriteLine("statistics: revives " + count);
        Statistics.Instance.OnLevelsPassedTodayChanged += count => Console.WriteLine("statistics: levels passed today " + count);
        Statistics.Instance.OnSkinPlayCountChanged += count => Console.WriteLine("statistics: skins played " + count);
    }

    private static void OnPlayed(AudioSource source, AudioClip clip) {
        if (source.loop) {
            Console.WriteLine("music: " + clip.name);
        } else {
            smSounds.Add(clip.name);
        }
    }

    private static void PrintScreen(bool isTestScene) {
        if (smSounds.Count > 0) {
            var groups = smSounds.GroupBy(name => name).Select(group => group.Count() > 1 ? group.Key + " x" + group.Count() : group.Key);
            Console.WriteLine("sounds: " + string.Join(", ", groups));
            smSounds.Clear();
        }
        if (isTestScene) {
            PrintTestScene();
            return;
        }

        var scene = GameScene.Get<GameRunController>("GameRunController").Scene;
        var narrativeView = GameScene.Find("NarrativeView");
        var popups = new List<string>();
        foreach (Popup popup in Enum.GetValues(typeof(Popup))) {
            var popupObject = GameScene.Find((popup == Popup.RestoreSuccessful ? "Restore" : popup.ToString()) + "Popup");
            if (popupObject.activeSelf) {
                popups.Add(popup + DescribePopup(popupObject));
            }
        }
        Console.WriteLine(string.Format("[{0:0.00}s] level {1}/{2} | {3} | progress {4:0}% | popup {5} | narrative {6}",
            Time.time, ProfileState.CurrentLevel + 1, LevelData.Instance.LevelCount,
            GameScene.Get<GameController>("GameController").State,
            scene.GetObject<LevelProgress>().TotalFillPercentage * 100, popups.Count > 0 ? string.Join(", ", popups) : "-",
            narrativeView.activeSelf ? "\"" + narrativeView.transform.Find("Text").GetComponent<Text>().text + "\"" : "-"));
        Console.WriteLine("ring: " + DescribeRing(scene));
    }

    private static string DescribePopup(GameObject popup) {
        var countdown = popup.transform.Find("CountdownText");
        if (countdown != null) {
            return " " + countdown.GetComponent<Text>().text + "s" + (popup.transform.Find("CloseButton").gameObject.activeSelf ? " (close button)" : "");
        }
        var skinName = popup.transform.Find("SkinName");
        return skinName != null ? " " + skinName.GetComponent<Text>().text : "";
    }

    /// <summary>
    /// Every placed entity: its object's name, angle in degrees and height above the ground; signs
    /// that are hidden or blinking off say so.
    /// </summary>
    private static string DescribeRing(Scene scene) {
        var position = scene.GetComponent<PositionComponent>();
        var radius = scene.GetObject<LevelShape>().Radius;
        var entities = new List<string>();
        for (var i = new ComponentManager<PositionComponent>.Index(0); i < position.GetComponentCount(); ++i) {
            var transform = position.mTransforms[i.Id];
            var angle = position.mPositions[i.Id].x * Mathf.Rad2Deg;
            var height = radius - position.mPositions[i.Id].y;
            var shown = transform.GetComponentsInChildren<SpriteRenderer>().Any(sprite => sprite.enabled);
            entities.Add(string.Format("{0} {1:0}°{2}{3}", transform.name.Replace("(Clone)", ""), angle,
                Mathf.Abs(height) > 0.01f ? string.Format(" h{0:0.00}", height) : "", shown ? "" : " (hidden)"));
        }
        return entities.Count > 0 ? string.Join(" | ", entities) : "empty";
    }

    private static void PrintTestScene() {
        var runner = GameScene.Find("TestScene").transform.GetChild(0);
        var animator = runner.GetComponentInChildren<Animator>();
        var outfit = runner.Find("Figure").GetChild(0).name.Replace("(Clone)", "");
        Console.WriteLine(string.Format("runner: {0}, scale {1:0.00}, LevelCompleted {2}, Death {3}", outfit,
            runner.localScale.x, animator.GetInteger("LevelCompleted"), animator.GetInteger("Death")));
    }
}
