// Stand-in for the game engine's 2D trigger colliders: only what the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Collider2D : Behaviour {
        internal virtual bool GetCircle(out Vector2 center, out float radius) {
            center = Vector2.zero;
            radius = 0f;
            return false;
        }
    }

    public class CircleCollider2D : Collider2D {
        public float radius { get; set; } = 0.5f;
        public Vector2 offset { get; set; }

        // World center is the transform's position plus offset; radius scales by the largest of |x|, |y| of lossyScale.
        internal override bool GetCircle(out Vector2 center, out float worldRadius) {
            Vector3 scale = transform.lossyScale;
            center = (Vector2)transform.position + offset;
            worldRadius = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            return true;
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap) {
            CircleCollider2D from = (CircleCollider2D)source;
            radius = from.radius;
            offset = from.offset;
        }
    }

    // Engine.Step step 6: OnTriggerEnter2D on both objects for each pair that starts to overlap.
    internal static class Triggers {
        private static readonly List<Collider2D> smColliders = new List<Collider2D>();
        private static HashSet<long> smTouching = new HashSet<long>();

        public static void Add(Collider2D collider) { smColliders.Add(collider); }

        public static void Clear() {
            smColliders.RemoveAll(c => c.mDestroyed);
            smTouching.Clear();
        }

        private static bool IsLive(Collider2D collider) =>
            !collider.mDestroyed && collider.mEnabled && collider.gameObject.activeInHierarchy && !collider.gameObject.IsAsset;

        public static void Check() {
            smColliders.RemoveAll(c => c.mDestroyed);
            Collider2D[] colliders = smColliders.FindAll(IsLive).ToArray();
            HashSet<long> touching = new HashSet<long>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++) {
                if (!colliders[i].GetCircle(out Vector2 centerA, out float radiusA)) {
                    continue;
                }
                for (int j = i + 1; j < colliders.Length; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (ReferenceEquals(a.gameObject, b.gameObject) || !b.GetCircle(out Vector2 centerB, out float radiusB)) {
                        continue;
                    }
                    float reach = radiusA + radiusB;
                    if ((centerA - centerB).sqrMagnitude >= reach * reach) {
                        continue;
                    }
                    long key = a.mId < b.mId ? ((long)a.mId << 32) | (uint)b.mId : ((long)b.mId << 32) | (uint)a.mId;
                    touching.Add(key);
                    if (!smTouching.Contains(key)) {
                        entered.Add((a, b));
                    }
                }
            }
            smTouching = touching;
            foreach ((Collider2D a, Collider2D b) in entered) {
                Notify(a, b);
                Notify(b, a);
            }
        }

        private static void Notify(Collider2D self, Collider2D other) {
            if (!IsLive(self) || !IsLive(other)) {
                return;
            }
            foreach (Component component in self.gameObject.Components.ToArray()) {
                if (component is Behaviour behaviour && !behaviour.mDestroyed && behaviour.mAwoken) {
                    Engine.Send(behaviour, "OnTriggerEnter2D", other);
                }
            }
        }
    }
}
