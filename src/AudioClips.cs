using UnityEngine;

/// <summary>
/// The game's sounds and music. Music is indexed by (int)Music.
/// </summary>
public class AudioClips : MonoBehaviour {
    private static AudioClips smInstance;

    public AudioClip ButtonPress;
    public AudioClip Jump;
    public AudioClip JumpVoice;
    public AudioClip JumpingBall;
    public AudioClip Grounding;
    public AudioClip Step;
    public AudioClip Death;
    public AudioClip DeathVoice;
    public AudioClip DeathMusic;
    public AudioClip[] Music;

    public static AudioClips Instance {
        get { return smInstance; }
    }

    private void Awake() {
        smInstance = this;
    }
}
