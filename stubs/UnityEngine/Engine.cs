// Stand-in for the game engine's player loop, life cycle, time and coroutines: only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    // Stand-in only: runs frames, scene loads and resets in place of the engine's player loop.
    public static class Engine {
        internal static readonly List<GameObject> smObjects = new List<GameObject>();
        private static readonly List<Behaviour> smBehaviours = new List<Behaviour>();
        private static readonly List<Behaviour> smPendingLoad = new List<Behaviour>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> smMessages = new Dictionary<(Type, string, int), MethodInfo>();
        private static bool smLoading;
        private static bool smSwallowErrors;

        // Stand-in only: one frame: time, Start, Update, coroutines, clip events, triggers, OnGUI, end of frame, input cleared.
        public static void Step(float deltaTime) {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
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
            Coroutines.ResumeFrame();
            Animator.FireDueEvents();
            Triggers.Check();
            foreach (Behaviour behaviour in smBehaviours.ToArray()) {
                if (behaviour.mLive && !behaviour.mDestroyed) {
                    Send(behaviour, "OnGUI");
                }
            }
            Coroutines.ResumeEndOfFrame();
            Input.ClearFrame();
            GUI.ClearFrame();
        }

        // Stand-in only: until EndLoad, added behaviours get no Awake/OnEnable (fields can be set first).
        public static void BeginLoad() { smLoading = true; }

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
            smSwallowErrors = true;
            try {
                Coroutines.Clear();
                foreach (GameObject gameObject in smObjects.ToArray()) {
                    if (!gameObject.mDestroyed && gameObject.transform.parent == null && !gameObject.IsAsset) {
                        DestroyGameObject(gameObject);
                    }
                }
            } finally {
                smSwallowErrors = false;
            }
            smLoading = false;
            smPendingLoad.Clear();
            smBehaviours.RemoveAll(b => b.mDestroyed);
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Input.ClearFrame();
            Input.mousePosition = Vector3.zero;
            GUI.ClearFrame();
            Animator.ClearPendingEvents();
            Triggers.Clear();
        }

        internal static void Register(Component component) {
            if (component is Behaviour behaviour) {
                smBehaviours.Add(behaviour);
            }
            if (component is Collider2D collider) {
                Triggers.Add(collider);
            }
        }

        // A behaviour was just attached: Awake/OnEnable now, or at EndLoad while loading.
        internal static void Added(Behaviour behaviour) {
            if (smLoading) {
                smPendingLoad.Add(behaviour);
            } else {
                Refresh(behaviour);
            }
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and flags.
        internal static void Refresh(Behaviour behaviour) {
            GameObject gameObject = behaviour.mGameObject;
            if (behaviour.mDestroyed || gameObject == null) {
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
            if (live && !behaviour.mLive) {
                behaviour.mLive = true;
                Send(behaviour, "OnEnable");
            } else if (!live && behaviour.mLive) {
                behaviour.mLive = false;
                Send(behaviour, "OnDisable");
            }
            if (!gameObject.activeInHierarchy && behaviour is MonoBehaviour monoBehaviour) {
                Coroutines.StopAll(monoBehaviour);
            }
        }

        internal static void RefreshTree(GameObject gameObject) {
            foreach (Component component in gameObject.Components.ToArray()) {
                if (component is Behaviour behaviour) {
                    Refresh(behaviour);
                }
            }
            foreach (Transform child in gameObject.transform) {
                RefreshTree(child.gameObject);
            }
        }

        internal static void CollectTree(GameObject gameObject, List<GameObject> into) {
            into.Add(gameObject);
            for (int i = 0; i < gameObject.transform.childCount; i++) {
                CollectTree(gameObject.transform.GetChild(i).gameObject, into);
            }
        }

        internal static void DestroyGameObject(GameObject root) {
            List<GameObject> all = new List<GameObject>();
            CollectTree(root, all);
            foreach (GameObject gameObject in all) {
                foreach (Component component in gameObject.Components.ToArray()) {
                    if (component is Behaviour behaviour && behaviour.mLive && !behaviour.mDestroyed) {
                        behaviour.mLive = false;
                        Send(behaviour, "OnDisable");
                    }
                }
            }
            foreach (GameObject gameObject in all) {
                foreach (Component component in gameObject.Components.ToArray()) {
                    if (component.mDestroyed) {
                        continue;
                    }
                    EndComponent(component);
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
                EndComponent(component);
                component.mGameObject.RemoveComponent(component);
            }
        }

        private static void EndComponent(Component component) {
            if (component is Behaviour behaviour) {
                if (behaviour is MonoBehaviour monoBehaviour) {
                    Coroutines.StopAll(monoBehaviour);
                }
                if (behaviour.mAwoken) {
                    Send(behaviour, "OnDestroy");
                }
            }
            component.mDestroyed = true;
        }

        // Calls a message (public or private, inherited too) when a game type declares it; engine types get none.
        internal static bool Send(Behaviour behaviour, string message, params object[] args) {
            MethodInfo method = FindMessage(behaviour.GetType(), message, args.Length);
            if (method == null) {
                return false;
            }
            object result;
            try {
                result = method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            } catch (Exception e) when (smSwallowErrors) {
                Console.WriteLine("Ignored during Engine.Reset: " + e.Message);
                return true;
            }
            if (result is IEnumerator routine && behaviour is MonoBehaviour monoBehaviour) {
                monoBehaviour.StartCoroutine(routine);
            }
            return true;
        }

        internal static MethodInfo FindMessage(Type type, string message, int argCount) {
            var key = (type, message, argCount);
            if (smMessages.TryGetValue(key, out MethodInfo found)) {
                return found;
            }
            const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType) {
                foreach (MethodInfo method in t.GetMethods(FLAGS)) {
                    if (method.Name == message && method.GetParameters().Length == argCount && !method.IsGenericMethodDefinition) {
                        found = method;
                        break;
                    }
                }
            }
            smMessages[key] = found;
            return found;
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal enum Wait { None, Frame, Seconds, EndOfFrame, Routine }

        internal readonly MonoBehaviour mOwner;
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal bool mFinished;
        internal Wait mWait;
        internal int mWaitFrame;
        internal float mWaitUntil;
        internal int mWaitPass;
        internal Coroutine mWaitOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            mOwner = owner;
            mStack.Push(routine);
        }
    }

    internal static class Coroutines {
        private static readonly List<Coroutine> smRunning = new List<Coroutine>();
        private static int smEndOfFramePass;

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
            if (routine == null) {
                throw new ArgumentNullException(nameof(routine));
            }
            if (owner.mDestroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy) {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            smRunning.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        // Runs a coroutine up to its next wait (nested enumerators run in place).
        private static void Advance(Coroutine coroutine) {
            coroutine.mWait = Coroutine.Wait.None;
            while (!coroutine.mFinished) {
                IEnumerator top = coroutine.mStack.Peek();
                bool moved;
                try {
                    moved = top.MoveNext();
                } catch {
                    Finish(coroutine, false);
                    throw;
                }
                if (coroutine.mFinished) {
                    return;
                }
                if (!moved) {
                    coroutine.mStack.Pop();
                    if (coroutine.mStack.Count == 0) {
                        Finish(coroutine, true);
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) {
                    coroutine.mStack.Push(nested);
                    continue;
                }
                if (current is Coroutine other) {
                    if (other.mFinished) {
                        continue;
                    }
                    coroutine.mWait = Coroutine.Wait.Routine;
                    coroutine.mWaitOn = other;
                    return;
                }
                coroutine.mWaitFrame = Time.frameCount;
                if (current is WaitForSeconds seconds) {
                    coroutine.mWait = Coroutine.Wait.Seconds;
                    coroutine.mWaitUntil = Time.time + seconds.mSeconds;
                } else if (current is WaitForEndOfFrame) {
                    coroutine.mWait = Coroutine.Wait.EndOfFrame;
                    coroutine.mWaitPass = smEndOfFramePass;
                } else {
                    coroutine.mWait = Coroutine.Wait.Frame;
                }
                return;
            }
        }

        private static void Finish(Coroutine coroutine, bool completed) {
            coroutine.mFinished = true;
            smRunning.Remove(coroutine);
            if (!completed) {
                return;
            }
            foreach (Coroutine waiter in smRunning.ToArray()) {
                if (!waiter.mFinished && waiter.mWait == Coroutine.Wait.Routine && waiter.mWaitOn == coroutine) {
                    Advance(waiter);
                }
            }
        }

        public static void Stop(Coroutine coroutine) {
            if (coroutine == null || coroutine.mFinished) {
                return;
            }
            coroutine.mFinished = true;
            smRunning.Remove(coroutine);
            if (coroutine.mWait == Coroutine.Wait.Routine) {
                Stop(coroutine.mWaitOn);
            }
        }

        public static void StopAll(MonoBehaviour owner) {
            foreach (Coroutine coroutine in smRunning.ToArray()) {
                if (ReferenceEquals(coroutine.mOwner, owner)) {
                    Stop(coroutine);
                }
            }
        }

        // Step 4: coroutines waiting on null or on WaitForSeconds, yielded in an earlier frame.
        public static void ResumeFrame() {
            foreach (Coroutine coroutine in smRunning.ToArray()) {
                if (coroutine.mFinished || coroutine.mWaitFrame >= Time.frameCount) {
                    continue;
                }
                if (coroutine.mWait == Coroutine.Wait.Frame
                        || (coroutine.mWait == Coroutine.Wait.Seconds && Time.time >= coroutine.mWaitUntil)) {
                    Advance(coroutine);
                }
            }
        }

        // Step 8: coroutines that yielded WaitForEndOfFrame before this point.
        public static void ResumeEndOfFrame() {
            int pass = ++smEndOfFramePass;
            foreach (Coroutine coroutine in smRunning.ToArray()) {
                if (!coroutine.mFinished && coroutine.mWait == Coroutine.Wait.EndOfFrame && coroutine.mWaitPass < pass) {
                    Advance(coroutine);
                }
            }
        }

        public static void Clear() {
            foreach (Coroutine coroutine in smRunning) {
                coroutine.mFinished = true;
            }
            smRunning.Clear();
        }
    }
}
