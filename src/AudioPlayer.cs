using UnityEngine;

/// <summary>
/// Plays sounds through one source and music through another, each only while Settings allow it.
/// </summary>
public class AudioPlayer : MonoBehaviour {
    private static AudioPlayer smInstance;

    [SerializeField]
    private AudioSource mSoundSource;
    [SerializeField]
    private AudioSource mMusicSource;

    public static AudioPlayer Instance {
        get { return smInstance; }
    }

    private void Awake() {
        smInstance = this;
    }

    public void PlaySound(AudioClip clip) {
        if (Settings.IsSoundEnabled) {
            mSoundSource.PlayOneShot(clip);
        }
    }

    public void PlayMusic(AudioClip clip, PlayMode playMode) {
        mMusicSource.Stop();
        if (Settings.IsMusicEnabled) {
            mMusicSource.clip = clip;
            mMusicSource.loop = playMode == PlayMode.Looped;
            mMusicSource.Play();
        }
    }
}
