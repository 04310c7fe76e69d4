// Stand-in for the game engine's Transform and RectTransform: only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        private readonly List<Transform> mChildren = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public int childCount => mChildren.Count;

        public Transform GetChild(int index) => mChildren[index];

        public IEnumerator GetEnumerator() => mChildren.ToArray().GetEnumerator();

        // A direct child by name; "a/b" goes down a level per part.
        public Transform Find(string path) {
            Transform current = this;
            foreach (string part in path.Split('/')) {
                Transform next = null;
                foreach (Transform child in current.mChildren) {
                    if (child.name == part) {
                        next = child;
                        break;
                    }
                }
                if (next == null) {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void SetParent(Transform parent, bool worldPositionStays = true) {
            if (ReferenceEquals(parent, mParent)) {
                return;
            }
            for (Transform t = parent; t != null; t = t.mParent) {
                if (ReferenceEquals(t, this)) {
                    throw new InvalidOperationException("A transform cannot be parented under itself");
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            SetParentRaw(parent);
            if (worldPositionStays) {
                SetWorld(worldPosition, worldRotation, worldScale);
            }
            Engine.RefreshTree(gameObject);
        }

        internal void SetParentRaw(Transform parent) {
            if (mParent != null) {
                mParent.mChildren.Remove(this);
            }
            mParent = parent;
            if (parent != null) {
                parent.mChildren.Add(this);
            }
        }

        internal void SetWorld(Vector3 worldPosition, Quaternion worldRotation, Vector3 worldScale) {
            position = worldPosition;
            rotation = worldRotation;
            localScale = mParent == null ? worldScale : Vector3.Unscale(worldScale, mParent.lossyScale);
        }

        // Takes the place of another transform (same parent slot, same children).
        internal void ReplaceInHierarchy(Transform old) {
            mParent = old.mParent;
            if (mParent != null) {
                mParent.mChildren[mParent.mChildren.IndexOf(old)] = this;
            }
            mChildren.AddRange(old.mChildren);
            foreach (Transform child in mChildren) {
                child.mParent = this;
            }
            old.mChildren.Clear();
        }

        public Vector3 position {
            get {
                if (mParent == null) {
                    return localPosition;
                }
                return mParent.position + mParent.rotation * Vector3.Scale(mParent.lossyScale, localPosition);
            }
            set {
                if (mParent == null) {
                    localPosition = value;
                } else {
                    localPosition = Vector3.Unscale(mParent.rotation.Inverse() * (value - mParent.position), mParent.lossyScale);
                }
            }
        }

        public Quaternion rotation {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : mParent.rotation.Inverse() * value; }
        }

        public Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 localEulerAngles {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap) {
            Transform from = (Transform)source;
            localPosition = from.localPosition;
            localRotation = from.localRotation;
            localScale = from.localScale;
        }
    }

    public class RectTransform : Transform {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // Size from the anchors' share of the parent RectTransform's size plus sizeDelta.
        public Rect rect {
            get {
                RectTransform parentRect = parent as RectTransform;
                Vector2 parentSize = parentRect == null ? Vector2.zero : new Vector2(parentRect.rect.width, parentRect.rect.height);
                float width = (anchorMax.x - anchorMin.x) * parentSize.x + sizeDelta.x;
                float height = (anchorMax.y - anchorMin.y) * parentSize.y + sizeDelta.y;
                return new Rect(-pivot.x * width, -pivot.y * height, width, height);
            }
        }

        // Bottom-left, top-left, top-right, bottom-right, around the pivot.
        public void GetLocalCorners(Vector3[] fourCorners) {
            if (fourCorners == null || fourCorners.Length < 4) {
                Debug.LogError("GetLocalCorners needs an array of 4 elements");
                return;
            }
            Rect r = rect;
            fourCorners[0] = new Vector3(r.x, r.y, 0f);
            fourCorners[1] = new Vector3(r.x, r.y + r.height, 0f);
            fourCorners[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
            fourCorners[3] = new Vector3(r.x + r.width, r.y, 0f);
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap) {
            base.CopyFrom(source, remap);
            if (source is RectTransform from) {
                anchorMin = from.anchorMin;
                anchorMax = from.anchorMax;
                sizeDelta = from.sizeDelta;
                pivot = from.pivot;
            }
        }
    }
}
