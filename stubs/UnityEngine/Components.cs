// Stands in for the engine's sprites, particles, sound, animator and trigger colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Sprite : Object {
    // Stand-in only: a blank sprite with that name.
    public static Sprite Create(string name) => new Sprite { name = name };
}

public class SpriteRenderer : Component {
    public bool enabled { get; set; } = true;
    public Color color { get; set; } = Color.white;
    public Sprite sprite { get; set; }

    internal override void CopyFrom(Component source) {
        var from = (SpriteRenderer)source;
        enabled = from.enabled;
        color = from.color;
        sprite = from.sprite;
    }
}

public class ParticleSystem : Component {
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class AudioClip : Object {
    // Stand-in only: a silent clip with that name.
    public static AudioClip Create(string name) => new AudioClip { name = name };
}

public class AudioSource : Behaviour {
    // Stand-in only: raised by Play and PlayOneShot with the clip that would be heard.
    public static event Action<AudioSource, AudioClip> OnPlayed;

    public AudioClip clip { get; set; }
    public bool loop { get; set; }

    /// <summary>
    /// Play ignores loop and raises OnPlayed once, while Unity's Play keeps repeating a looping
    /// clip.
    /// </summary>
    public void Play() => PlayOneShot(clip);
    /// <summary>
    /// Stop does nothing in this stub, unlike Unity's, which halts the clip that is playing.
    /// </summary>
    public void Stop() { }

    public void PlayOneShot(AudioClip clip) {
        if (clip != null) {
            OnPlayed?.Invoke(this, clip);
        }
    }
}

public class Animator : Behaviour {
    private Dictionary<string, int> mIntegers = new Dictionary<string, int>();
    private Dictionary<string, (float length, string function)> mClipEvents = new Dictionary<string, (float, string)>();
    private readonly Dictionary<string, (float due, string function)> mPending = new Dictionary<string, (float, string)>();

    public int GetInteger(string name) => mIntegers.GetValueOrDefault(name);

    public void SetInteger(string name, int value) {
        mIntegers[name] = value;
        mPending.Remove(name);
        if (value != 0 && mClipEvents.TryGetValue(name, out var clipEvent)) {
            mPending[name] = (Time.time + clipEvent.length, clipEvent.function);
        }
    }

    /// <summary>
    /// This stub's CrossFade only cancels pending clip events and ignores both arguments, while
    /// Unity's blends the animator into the named state.
    /// </summary>
    public void CrossFade(string stateName, float normalizedTransitionDuration) => mPending.Clear();

    // Stand-in only: setting the parameter non-zero calls function on this object's behaviours length seconds later; 0 or CrossFade cancels.
    public void SetClipEvent(string parameter, float length, string function) => mClipEvents[parameter] = (length, function);

    // Engine.Step step 5.
    internal void FireDueEvents() {
        if (!mLive || mDestroyed) {
            mPending.Clear();
        }
        foreach (var (parameter, (due, function)) in mPending.ToArray()) {
            if (Time.time >= due) {
                mPending.Remove(parameter);
                foreach (Component component in gameObject.mComponents.ToArray()) {
                    if (component is Behaviour behaviour && !behaviour.mDestroyed) {
                        Engine.Send(behaviour, function);
                    }
                }
            }
        }
    }

    internal override void CopyFrom(Component source) {
        var from = (Animator)source;
        mIntegers = new Dictionary<string, int>(from.mIntegers);
        mClipEvents = new Dictionary<string, (float, string)>(from.mClipEvents);
    }
}

public class Collider2D : Behaviour {
    private static HashSet<(int, int)> smTouching = new HashSet<(int, int)>();

    // Engine.Step step 6: OnTriggerEnter2D on both objects of each pair of live colliders that starts to overlap.
    internal static void CheckTriggers() {
        // Only circle colliders are tested here, by the distance between their centres against
        // their summed world radii, with none of Unity's conditions that a collider be a trigger
        // and that one of the pair have a Rigidbody2D.
        CircleCollider2D[] colliders = Engine.smBehaviours.OfType<CircleCollider2D>().Where(c => c.mLive && !c.mDestroyed).ToArray();
        var touching = new HashSet<(int, int)>();
        var entered = new List<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Length; i++) {
            for (int j = i + 1; j < colliders.Length; j++) {
                CircleCollider2D a = colliders[i], b = colliders[j];
                float reach = a.WorldRadius + b.WorldRadius;
                if (a.gameObject != b.gameObject && ((Vector2)a.transform.position - (Vector2)b.transform.position).sqrMagnitude < reach * reach
                        && touching.Add((a.mId, b.mId)) && !smTouching.Contains((a.mId, b.mId))) {
                    entered.Add((a, b));
                }
            }
        }
        smTouching = touching;
        foreach (var (a, b) in entered) {
            Notify(a, b);
            Notify(b, a);
        }
    }

    private static void Notify(Collider2D self, Collider2D other) {
        if (self.mLive && other.mLive) {
            foreach (Component component in self.gameObject.mComponents.ToArray()) {
                if (component is Behaviour behaviour && behaviour.mAwoken && !behaviour.mDestroyed) {
                    Engine.Send(behaviour, "OnTriggerEnter2D", other);
                }
            }
        }
    }
}

public class CircleCollider2D : Collider2D {
    public float radius { get; set; } = 0.5f;

    internal float WorldRadius {
        get {
            Vector3 scale = transform.lossyScale;
            return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
        }
    }

    internal override void CopyFrom(Component source) => radius = ((CircleCollider2D)source).radius;
}
