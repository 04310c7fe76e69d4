// Stand-in for the game engine's sprites, sound, particles, text assets and animator: only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public class Sprite : Object {
        // Stand-in only: a blank sprite with that name.
        public static Sprite Create(string name) {
            Sprite sprite = new Sprite();
            sprite.name = name;
            return sprite;
        }
    }

    public class SpriteRenderer : Component {
        public bool enabled { get; set; } = true;
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }

        internal override void CopyFrom(Component source, Func<Object, Object> remap) {
            SpriteRenderer from = (SpriteRenderer)source;
            enabled = from.enabled;
            color = from.color;
            sprite = from.sprite;
        }
    }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object {
        // Stand-in only: a silent clip with that name.
        public static AudioClip Create(string name) {
            AudioClip clip = new AudioClip();
            clip.name = name;
            return clip;
        }
    }

    public class AudioSource : Behaviour {
        // Stand-in only: raised by Play and PlayOneShot with the clip that would be heard.
        public static event Action<AudioSource, AudioClip> OnPlayed;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() {
            if (clip == null) {
                return;
            }
            isPlaying = true;
            if (OnPlayed != null) {
                OnPlayed(this, clip);
            }
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot) {
            if (oneShot != null && OnPlayed != null) {
                OnPlayed(this, oneShot);
            }
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap) {
            AudioSource from = (AudioSource)source;
            clip = from.clip;
            loop = from.loop;
            volume = from.volume;
        }
    }

    public class TextAsset : Object {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public static class Resources {
        // TextAsset only: reads <program folder>/Resources/<path>.json; null when missing.
        public static T Load<T>(string path) where T : Object {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) {
                return null;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) {
                return null;
            }
            TextAsset asset = new TextAsset(File.ReadAllText(file));
            asset.name = Path.GetFileName(path);
            return (T)(Object)asset;
        }
    }

    public class Animator : Behaviour {
        private static readonly List<Animator> smWithPending = new List<Animator>();

        private Dictionary<string, int> mIntegers = new Dictionary<string, int>();
        private Dictionary<string, (float length, string function)> mClipEvents = new Dictionary<string, (float, string)>();
        private readonly Dictionary<string, (float due, string function)> mPending = new Dictionary<string, (float, string)>();

        // Stand-in only: the state named by the last CrossFade.
        public string currentStateName { get; private set; }

        public int GetInteger(string name) => mIntegers.TryGetValue(name, out int value) ? value : 0;

        public void SetInteger(string name, int value) {
            mIntegers[name] = value;
            mPending.Remove(name);
            if (value != 0 && mClipEvents.TryGetValue(name, out var clipEvent)) {
                mPending[name] = (Time.time + clipEvent.length, clipEvent.function);
                if (!smWithPending.Contains(this)) {
                    smWithPending.Add(this);
                }
            }
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) {
            currentStateName = stateName;
            mPending.Clear();
        }

        // Stand-in only: setting the parameter non-zero calls function (no arguments) on this object's
        // behaviours length seconds later (Engine.Step step 5); 0 or CrossFade cancels.
        public void SetClipEvent(string parameter, float length, string function) {
            mClipEvents[parameter] = (length, function);
        }

        internal static void FireDueEvents() {
            foreach (Animator animator in smWithPending.ToArray()) {
                if (animator.mDestroyed || !animator.mLive) {
                    animator.mPending.Clear();
                }
                foreach (var entry in new List<KeyValuePair<string, (float due, string function)>>(animator.mPending)) {
                    if (Time.time < entry.Value.due) {
                        continue;
                    }
                    animator.mPending.Remove(entry.Key);
                    foreach (Component component in animator.gameObject.Components.ToArray()) {
                        if (component is Behaviour behaviour && !behaviour.mDestroyed) {
                            Engine.Send(behaviour, entry.Value.function);
                        }
                    }
                }
                if (animator.mPending.Count == 0) {
                    smWithPending.Remove(animator);
                }
            }
        }

        internal static void ClearPendingEvents() {
            foreach (Animator animator in smWithPending) {
                animator.mPending.Clear();
            }
            smWithPending.Clear();
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap) {
            Animator from = (Animator)source;
            mIntegers = new Dictionary<string, int>(from.mIntegers);
            mClipEvents = new Dictionary<string, (float, string)>(from.mClipEvents);
            currentStateName = from.currentStateName;
        }
    }
}
