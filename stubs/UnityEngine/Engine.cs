// Stands in for the engine's player loop: frames, life cycle messages, time and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

// Stand-in only: runs frames, scene loads and resets in place of the engine's player loop.
public static class Engine {
    internal static readonly List<GameObject> smObjects = new List<GameObject>();
    internal static readonly List<Behaviour> smBehaviours = new List<Behaviour>();
    private static readonly List<Behaviour> smPendingLoad = new List<Behaviour>();
    private static readonly Dictionary<(Type, string), MethodInfo> smMessages = new Dictionary<(Type, string), MethodInfo>();
    private static bool smLoading;
    internal static int smFrame;

    // Stand-in only: one frame: time, Start, Update, coroutines, clip events, triggers, OnGUI, end of frame, input cleared.
    public static void Step(float deltaTime) {
        // A frame here has no FixedUpdate or LateUpdate pass, though Unity sends both messages.
        smFrame++;
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        // This value moves only with the stepped time here, while Unity's follows the real clock.
        Time.realtimeSinceStartup += deltaTime;
        smBehaviours.RemoveAll(b => b.mDestroyed);
        for (int i = 0; i < smBehaviours.Count; i++) {
            Behaviour behaviour = smBehaviours[i];
            if (behaviour.mLive && !behaviour.mStarted && !behaviour.mDestroyed) {
                behaviour.mStarted = true;
                Send(behaviour, "Start");
            }
        }
        foreach (Behaviour behaviour in smBehaviours.ToArray()) {
            if (behaviour.mLive && behaviour.mStarted && !behaviour.mDestroyed) {
                Send(behaviour, "Update");
            }
        }
        Coroutines.Resume(false);
        foreach (Behaviour behaviour in smBehaviours.ToArray()) {
            (behaviour as Animator)?.FireDueEvents();
        }
        // Triggers are checked once per frame here, after Update and the coroutines, while Unity
        // reports them from its physics step, which runs before Update.
        Collider2D.CheckTriggers();
        foreach (Behaviour behaviour in smBehaviours.ToArray()) {
            if (behaviour.mLive && !behaviour.mDestroyed) {
                Send(behaviour, "OnGUI");
            }
        }
        Coroutines.Resume(true);
        Input.smTouches = new Touch[0];
        GUI.smClick = null;
    }

    // Stand-in only: until EndLoad, added behaviours get no Awake/OnEnable (fields can be set first).
    public static void BeginLoad() => smLoading = true;

    // Stand-in only: Awake (then OnEnable) on the behaviours added since BeginLoad, in the order added.
    public static void EndLoad() {
        smLoading = false;
        Behaviour[] pending = smPendingLoad.ToArray();
        smPendingLoad.Clear();
        foreach (Behaviour behaviour in pending) {
            Refresh(behaviour);
        }
    }

    // Stand-in only: marks a hierarchy (and anything later put under it) as an asset, outside the scene.
    public static void MakeAsset(GameObject root) {
        root.mAssetMark = true;
        RefreshTree(root);
    }

    // Stand-in only, for tests: destroys every scene object, stops coroutines, zeroes time and input.
    public static void Reset() {
        Coroutines.StopAll(null);
        foreach (GameObject gameObject in smObjects.ToArray()) {
            if (!gameObject.mDestroyed && gameObject.transform.parent == null && !gameObject.IsAsset) {
                DestroyGameObject(gameObject);
            }
        }
        smLoading = false;
        smPendingLoad.Clear();
        smBehaviours.RemoveAll(b => b.mDestroyed);
        Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
        smFrame = 0;
        Input.smTouches = new Touch[0];
        Input.mousePosition = Vector3.zero;
        GUI.smClick = null;
    }

    internal static void Added(Behaviour behaviour) {
        if (smLoading) {
            smPendingLoad.Add(behaviour);
        } else {
            Refresh(behaviour);
        }
    }

    // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and flags.
    internal static void Refresh(Behaviour behaviour) {
        GameObject gameObject = behaviour.gameObject;
        if (behaviour.mDestroyed) {
            return;
        }
        bool inScene = gameObject.activeInHierarchy && !gameObject.IsAsset;
        if (!behaviour.mAwoken) {
            if (!inScene || smLoading) {
                return;
            }
            behaviour.mAwoken = true;
            Send(behaviour, "Awake");
            if (behaviour.mDestroyed) {
                return;
            }
            inScene = gameObject.activeInHierarchy && !gameObject.IsAsset;
        }
        bool live = inScene && behaviour.mEnabled;
        if (live != behaviour.mLive) {
            behaviour.mLive = live;
            Send(behaviour, live ? "OnEnable" : "OnDisable");
        }
        if (!gameObject.activeInHierarchy && behaviour is MonoBehaviour monoBehaviour) {
            Coroutines.StopAll(monoBehaviour);
        }
    }

    internal static void RefreshTree(GameObject gameObject) {
        foreach (Component component in gameObject.mComponents.ToArray()) {
            if (component is Behaviour behaviour) {
                Refresh(behaviour);
            }
        }
        foreach (Transform child in gameObject.transform.mChildren.ToArray()) {
            RefreshTree(child.gameObject);
        }
    }

    internal static void DestroyGameObject(GameObject root) {
        List<GameObject> all = root.Tree();
        foreach (GameObject gameObject in all) {
            foreach (Component component in gameObject.mComponents.ToArray()) {
                if (component is Behaviour behaviour && behaviour.mLive && !behaviour.mDestroyed) {
                    behaviour.mLive = false;
                    Send(behaviour, "OnDisable");
                }
            }
        }
        foreach (GameObject gameObject in all) {
            foreach (Component component in gameObject.mComponents.ToArray()) {
                if (!component.mDestroyed) {
                    End(component);
                }
            }
            gameObject.mDestroyed = true;
        }
        root.transform.SetParentRaw(null);
        smObjects.RemoveAll(o => o.mDestroyed);
    }

    internal static void DestroyComponent(Component component) {
        if (component is Behaviour behaviour && behaviour.mLive) {
            behaviour.mLive = false;
            Send(behaviour, "OnDisable");
        }
        if (!component.mDestroyed) {
            End(component);
            component.gameObject.mComponents.Remove(component);
        }
    }

    private static void End(Component component) {
        if (component is MonoBehaviour monoBehaviour) {
            Coroutines.StopAll(monoBehaviour);
        }
        if (component is Behaviour behaviour && behaviour.mAwoken) {
            Send(behaviour, "OnDestroy");
        }
        component.mDestroyed = true;
    }

    // Calls a message (public or private, inherited too) that a game type declares; engine types get none.
    internal static void Send(Behaviour behaviour, string message, params object[] args) {
        Type type = behaviour.GetType();
        if (!smMessages.TryGetValue((type, message), out MethodInfo method)) {
            for (Type t = type; method == null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType) {
                method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    m => m.Name == message && m.GetParameters().Length == args.Length);
            }
            smMessages[(type, message)] = method;
        }
        // An exception thrown by a message leaves Step at once here, and one thrown by a coroutine
        // leaves it too after that coroutine is stopped, while Unity logs such an exception and
        // goes on with the other scripts.
        method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float realtimeSinceStartup { get; internal set; }
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction {
    internal float mSeconds;

    public WaitForSeconds(float seconds) { mSeconds = seconds; }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }

public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour mOwner;
    internal IEnumerator mRoutine;
    internal bool mDone;
    internal object mWait;
    internal int mFrame, mPass;
    internal float mUntil;
}

internal static class Coroutines {
    private static readonly List<Coroutine> smRunning = new List<Coroutine>();
    private static int smPass;

    public static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
        if (owner.mDestroyed || !owner.gameObject.activeInHierarchy) {
            return null;
        }
        var coroutine = new Coroutine { mOwner = owner, mRoutine = routine };
        smRunning.Add(coroutine);
        Advance(coroutine);
        return coroutine;
    }

    // Runs a coroutine up to its next wait.
    private static void Advance(Coroutine coroutine) {
        while (!coroutine.mDone) {
            bool moved;
            try {
                moved = coroutine.mRoutine.MoveNext();
            } catch {
                Stop(coroutine);
                throw;
            }
            if (coroutine.mDone) {
                return;
            }
            if (!moved) {
                Stop(coroutine);
                foreach (Coroutine waiter in smRunning.ToArray()) {
                    if (!waiter.mDone && waiter.mWait == coroutine) {
                        Advance(waiter);
                    }
                }
                return;
            }
            object wait = coroutine.mRoutine.Current;
            if (wait is Coroutine other && other.mDone) {
                continue;
            }
            coroutine.mWait = wait;
            coroutine.mFrame = Engine.smFrame;
            coroutine.mPass = smPass;
            if (wait is WaitForSeconds seconds) {
                coroutine.mUntil = Time.time + seconds.mSeconds;
            }
            return;
        }
    }

    private static void Stop(Coroutine coroutine) {
        coroutine.mDone = true;
        smRunning.Remove(coroutine);
    }

    // Stops the owner's coroutines, or with null all.
    public static void StopAll(MonoBehaviour owner) {
        foreach (Coroutine coroutine in smRunning.ToArray()) {
            if (owner is null || ReferenceEquals(coroutine.mOwner, owner)) {
                Stop(coroutine);
            }
        }
    }

    // Engine.Step step 4 (null and WaitForSeconds yielded in an earlier frame) or step 8 (WaitForEndOfFrame yielded before it).
    public static void Resume(bool endOfFrame) {
        int pass = endOfFrame ? ++smPass : 0;
        foreach (Coroutine c in smRunning.ToArray()) {
            if (!c.mDone && (endOfFrame ? c.mWait is WaitForEndOfFrame && c.mPass < pass
                    : c.mFrame < Engine.smFrame && (c.mWait is WaitForSeconds ? Time.time >= c.mUntil : !(c.mWait is YieldInstruction)))) {
                Advance(c);
            }
        }
    }
}
