// Stand-in for the game engine's objects, components and game objects: only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute {
        internal readonly Type mType;

        public RequireComponent(Type requiredComponent) { mType = requiredComponent; }
    }

    public class Object {
        private static int smNextId;

        internal int mId = ++smNextId;
        internal bool mDestroyed;
        private string mName = "";

        public string name {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() => mName;
        internal virtual void SetName(string value) { mName = value; }

        internal Object ShallowCopy() {
            Object copy = (Object)MemberwiseClone();
            copy.mId = ++smNextId;
            copy.mDestroyed = false;
            return copy;
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.mDestroyed;

        public static bool operator ==(Object a, Object b) {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other == null ? mDestroyed : ReferenceEquals(this, other);
        public override int GetHashCode() => mId;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, true, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) =>
            Cloner.Clone(original, parent, worldPositionStays, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Cloner.Clone(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, position, rotation, parent);

        public static void Destroy(Object obj) {
            if (IsNull(obj)) {
                return;
            }
            if (obj is GameObject gameObject) {
                Engine.DestroyGameObject(gameObject);
            } else if (obj is Transform) {
                Debug.LogWarning("Destroying a Transform is not allowed: destroy its GameObject");
            } else if (obj is Component component) {
                Engine.DestroyComponent(component);
            } else {
                obj.mDestroyed = true;
            }
        }
    }

    public class Component : Object {
        internal GameObject mGameObject;

        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject == null ? null : mGameObject.transform;

        internal override string GetName() => mGameObject == null ? base.GetName() : mGameObject.name;
        internal override void SetName(string value) {
            if (mGameObject == null) {
                base.SetName(value);
            } else {
                mGameObject.name = value;
            }
        }

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            mGameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            mGameObject.GetComponentsInChildren<T>(includeInactive);

        // Copies the engine data of a component of the same type (Instantiate); remap maps references.
        internal virtual void CopyFrom(Component source, Func<Object, Object> remap) { }
    }

    public class Behaviour : Component {
        internal bool mEnabled = true;
        internal bool mAwoken;
        internal bool mLive;
        internal bool mStarted;

        public bool enabled {
            get { return mEnabled; }
            set {
                if (mEnabled == value) {
                    return;
                }
                mEnabled = value;
                Engine.Refresh(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(routine); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            instance.name = "";
            return instance;
        }
    }

    public sealed class GameObject : Object {
        private readonly List<Component> mComponents = new List<Component>();
        private Transform mTransform;
        private bool mActiveSelf = true;
        internal bool mAssetMark;

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0) {
            foreach (Type type in components) {
                if (!typeof(Transform).IsAssignableFrom(type)) {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, bool rect) {
            this.name = name;
            mTransform = rect ? new RectTransform() : new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            Engine.smObjects.Add(this);
        }

        public Transform transform => mTransform;
        public int layer { get; set; }
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy =>
            mActiveSelf && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy);

        // True when this object or one above it was marked with Engine.MakeAsset.
        internal bool IsAsset => mAssetMark || (mTransform.parent != null && mTransform.parent.gameObject.IsAsset);

        internal List<Component> Components => mComponents;

        internal void SetActiveRaw(bool value) { mActiveSelf = value; }

        public void SetActive(bool value) {
            if (mActiveSelf == value) {
                return;
            }
            mActiveSelf = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) {
            if (typeof(Transform).IsAssignableFrom(componentType)) {
                return AddTransform(componentType);
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (require.mType != null && GetComponent(require.mType) == null) {
                    AddComponent(require.mType);
                }
            }
            Component component = AddComponentRaw(componentType);
            if (component is Behaviour behaviour) {
                Engine.Added(behaviour);
            }
            return component;
        }

        // Attaches a new component without running any life cycle message.
        internal Component AddComponentRaw(Type componentType) {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.mGameObject = this;
            mComponents.Add(component);
            Engine.Register(component);
            return component;
        }

        // Replaces the Transform by a RectTransform, keeping its place, data and children.
        private Component AddTransform(Type type) {
            if (type.IsInstanceOfType(mTransform)) {
                return mTransform;
            }
            Transform old = mTransform;
            Transform replacement = (Transform)Activator.CreateInstance(type, true);
            replacement.mGameObject = this;
            replacement.CopyFrom(old, null);
            replacement.ReplaceInHierarchy(old);
            mTransform = replacement;
            mComponents[0] = replacement;
            old.mDestroyed = true;
            return replacement;
        }

        internal void RemoveComponent(Component component) { mComponents.Remove(component); }

        internal Component GetComponent(Type type) {
            foreach (Component component in mComponents) {
                if (type.IsInstanceOfType(component)) {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>() {
            foreach (Component component in mComponents) {
                if (component is T found) {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>() {
            List<T> found = new List<T>();
            Collect(found, false, true);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy) {
                Collect(found, includeInactive, false);
            }
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive, bool selfOnly) {
            foreach (Component component in mComponents) {
                if (component is T match) {
                    found.Add(match);
                }
            }
            if (selfOnly) {
                return;
            }
            for (int i = 0; i < mTransform.childCount; i++) {
                GameObject child = mTransform.GetChild(i).gameObject;
                if (includeInactive || child.mActiveSelf) {
                    child.Collect(found, includeInactive, false);
                }
            }
        }
    }
}
