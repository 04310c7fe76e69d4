// Stands in for the engine's objects, components, game objects, transforms and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class SerializeField : Attribute { }

public sealed class CreateAssetMenuAttribute : Attribute { }

public sealed class RequireComponent : Attribute {
    internal Type mType;

    public RequireComponent(Type requiredComponent) { mType = requiredComponent; }
}

public class Object {
    private static int smNextId;
    internal int mId = ++smNextId;
    internal bool mDestroyed;
    private string mName = "";

    public string name {
        get => this is Component c ? c.gameObject.name : mName;
        set { if (this is Component c) c.gameObject.name = value; else mName = value; }
    }

    internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.mDestroyed;

    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public override bool Equals(object other) => other == null ? mDestroyed : ReferenceEquals(this, other);
    public override int GetHashCode() => mId;

    /// <summary>
    /// worldPositionStays is ignored, and the copy keeps the original's local values, as Unity does
    /// only when it is false.
    /// </summary>
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object =>
        Clone(original, parent, null, default);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
        Clone(original, parent, position, rotation);

    /// <summary>
    /// Destruction happens at once here, with OnDisable and OnDestroy sent before Destroy returns,
    /// while Unity delays it until after the current Update loop.
    /// </summary>
    public static void Destroy(Object obj) {
        if (IsNull(obj)) {
            return;
        }
        if (obj is GameObject gameObject) {
            Engine.DestroyGameObject(gameObject);
        } else if (obj is Component component) {
            Engine.DestroyComponent(component);
        } else {
            obj.mDestroyed = true;
        }
    }

    // Copies the hierarchy of a game object (or of a component's object) with its components.
    private static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object {
        GameObject root = original as GameObject ?? (original as Component).gameObject;
        var map = new Dictionary<Object, Object>();
        var pairs = new List<(Component source, Component copy)>();
        foreach (GameObject source in root.Tree()) {
            var copy = new GameObject(source == root ? source.name + "(Clone)" : source.name, source.transform is RectTransform) {
                mActiveSelf = source.mActiveSelf, layer = source.layer
            };
            if (source != root) {
                copy.transform.SetParentRaw((Transform)map[source.transform.parent]);
            }
            map[source] = copy;
            foreach (Component component in source.mComponents) {
                Component copyComponent = component is Transform ? copy.transform : copy.AddComponentRaw(component.GetType());
                map[component] = copyComponent;
                pairs.Add((component, copyComponent));
            }
        }
        foreach (var (source, copy) in pairs) {
            if (source is Behaviour behaviour) {
                ((Behaviour)copy).mEnabled = behaviour.mEnabled;
            }
            // Values are copied only for engine types that override CopyFrom, so a game script's
            // fields keep their defaults, while Unity's Instantiate copies serialized fields.
            copy.CopyFrom(source);
        }
        Transform rootCopy = (Transform)map[root.transform];
        rootCopy.SetParentRaw(parent);
        if (position.HasValue) {
            rootCopy.position = position.Value;
            rootCopy.rotation = rotation;
        }
        foreach (var (_, copy) in pairs) {
            if (copy is Behaviour behaviour) {
                Engine.Added(behaviour);
            }
        }
        return (T)map[original];
    }
}

public class Component : Object {
    internal GameObject mGameObject;

    public GameObject gameObject => mGameObject;
    public Transform transform => mGameObject.transform;

    public T GetComponent<T>() => mGameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => mGameObject.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>() => mGameObject.GetComponentsInChildren<T>();

    internal virtual void CopyFrom(Component source) { }
}

public class Behaviour : Component {
    internal bool mEnabled = true, mAwoken, mLive, mStarted;

    public bool enabled {
        get => mEnabled;
        set { mEnabled = value; Engine.Refresh(this); }
    }
}

public class MonoBehaviour : Behaviour {
    public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
    public void StopAllCoroutines() => Coroutines.StopAll(this);
}

public class ScriptableObject : Object {
    public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
}

public sealed class GameObject : Object {
    internal readonly List<Component> mComponents = new List<Component>();
    internal bool mActiveSelf = true, mAssetMark;

    /// <summary>
    /// Of the given types, only RectTransform has any effect and no other component is added, while
    /// Unity's constructor adds every type listed.
    /// </summary>
    public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform))) { }

    internal GameObject(string name, bool rect) {
        this.name = name;
        transform = rect ? new RectTransform() : new Transform();
        transform.mGameObject = this;
        mComponents.Add(transform);
        Engine.smObjects.Add(this);
    }

    public Transform transform { get; }
    public int layer { get; set; }
    public bool activeSelf => mActiveSelf;
    public bool activeInHierarchy => mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    internal bool IsAsset => mAssetMark || transform.parent != null && transform.parent.gameObject.IsAsset;

    public void SetActive(bool value) {
        mActiveSelf = value;
        Engine.RefreshTree(this);
    }

    // This object and those below it, depth first; without inactive ones below unless all.
    internal List<GameObject> Tree(bool all = true, List<GameObject> into = null) {
        into ??= new List<GameObject>();
        into.Add(this);
        foreach (Transform child in transform.mChildren) {
            if (all || child.gameObject.mActiveSelf) {
                child.gameObject.Tree(all, into);
            }
        }
        return into;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType) {
        foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
            if (GetComponent(require.mType) == null) {
                AddComponent(require.mType);
            }
        }
        Component component = AddComponentRaw(componentType);
        if (component is Behaviour behaviour) {
            Engine.Added(behaviour);
        }
        return component;
    }

    internal Component AddComponentRaw(Type componentType) {
        var component = (Component)Activator.CreateInstance(componentType, true);
        component.mGameObject = this;
        mComponents.Add(component);
        if (component is Behaviour behaviour) {
            Engine.smBehaviours.Add(behaviour);
        }
        return component;
    }

    internal Component GetComponent(Type type) => mComponents.Find(type.IsInstanceOfType);

    public T GetComponent<T>() => mComponents.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => mComponents.OfType<T>().ToArray();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>() => activeInHierarchy ? Tree(false).SelectMany(o => o.mComponents.OfType<T>()).ToArray() : new T[0];
}

public class Transform : Component {
    internal readonly List<Transform> mChildren = new List<Transform>();
    private Transform mParent;

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; }
    public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

    public Transform parent => mParent;

    public int childCount => mChildren.Count;

    public Transform GetChild(int index) => mChildren[index];

    /// <summary>
    /// Only a direct child with exactly that name is found, while Unity's Find also accepts a path
    /// such as a/b.
    /// </summary>
    public Transform Find(string name) => mChildren.Find(child => child.name == name);

    /// <summary>
    /// worldPositionStays is ignored, and local values are kept so the world position can change,
    /// which Unity does only when the argument is false.
    /// </summary>
    public void SetParent(Transform parent, bool worldPositionStays) {
        SetParentRaw(parent);
        Engine.RefreshTree(gameObject);
    }

    internal void SetParentRaw(Transform parent) {
        mParent?.mChildren.Remove(this);
        mParent = parent;
        parent?.mChildren.Add(this);
    }

    public Vector3 position {
        get => mParent == null ? localPosition : mParent.position + mParent.rotation * Multiply(mParent.lossyScale, localPosition);
        set => localPosition = mParent == null ? value
            : Divide(Quaternion.Euler(0, 0, -mParent.rotation.z) * (value - mParent.position), mParent.lossyScale);
    }

    public Quaternion rotation {
        get => mParent == null ? localRotation : mParent.rotation * localRotation;
        set => localRotation = mParent == null ? value : Quaternion.Euler(0, 0, -mParent.rotation.z) * value;
    }

    public Vector3 lossyScale => mParent == null ? localScale : Multiply(mParent.lossyScale, localScale);

    private static Vector3 Multiply(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

    private static Vector3 Divide(Vector3 a, Vector3 b) =>
        new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

    internal override void CopyFrom(Component source) {
        var from = (Transform)source;
        localPosition = from.localPosition;
        localRotation = from.localRotation;
        localScale = from.localScale;
    }
}

public class RectTransform : Transform {
    public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

    public Rect rect {
        get {
            Rect parentRect = parent is RectTransform p ? p.rect : default;
            float width = (anchorMax.x - anchorMin.x) * parentRect.width + sizeDelta.x;
            float height = (anchorMax.y - anchorMin.y) * parentRect.height + sizeDelta.y;
            // The rect is always centred as with a pivot of (0.5, 0.5), while Unity places it by
            // the RectTransform's pivot.
            return new Rect(-width / 2, -height / 2, width, height);
        }
    }

    public void GetLocalCorners(Vector3[] fourCorners) {
        Rect r = rect;
        fourCorners[0] = new Vector3(r.x, r.y);
        fourCorners[1] = new Vector3(r.x, r.y + r.height);
        fourCorners[2] = new Vector3(r.x + r.width, r.y + r.height);
        fourCorners[3] = new Vector3(r.x + r.width, r.y);
    }
}
