// Stand-in for the game engine's Instantiate (copying hierarchies and serialized fields): only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    internal static class Cloner {
        private const int MAX_DEPTH = 10;
        private static readonly Assembly smEngineAssembly = typeof(Object).Assembly;

        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) {
            if (Object.IsNull(original)) {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null) {
                return CloneLoose(original);
            }

            List<GameObject> sources = new List<GameObject>();
            Engine.CollectTree(sourceRoot, sources);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> copies = new List<GameObject>();
            foreach (GameObject source in sources) {
                string name = ReferenceEquals(source, sourceRoot) ? source.name + "(Clone)" : source.name;
                GameObject copy = new GameObject(name, source.transform is RectTransform);
                copy.SetActiveRaw(source.activeSelf);
                copy.layer = source.layer;
                copy.transform.CopyFrom(source.transform, null);
                if (copies.Count > 0) {
                    copy.transform.SetParentRaw((Transform)map[source.transform.parent]);
                }
                map[source] = copy;
                map[source.transform] = copy.transform;
                copies.Add(copy);
            }
            for (int i = 0; i < sources.Count; i++) {
                foreach (Component component in sources[i].Components) {
                    if (!(component is Transform)) {
                        map[component] = copies[i].AddComponentRaw(component.GetType());
                    }
                }
            }
            Func<Object, Object> remap = o => map.TryGetValue(o, out Object mapped) ? mapped : o;
            for (int i = 0; i < sources.Count; i++) {
                foreach (Component component in sources[i].Components) {
                    if (component is Transform) {
                        continue;
                    }
                    Component copy = (Component)map[component];
                    if (component is Behaviour behaviour) {
                        ((Behaviour)copy).mEnabled = behaviour.mEnabled;
                    }
                    copy.CopyFrom(component, remap);
                    CopyGameFields(component, copy, remap, 0);
                }
            }

            Transform root = copies[0].transform;
            Transform sourceTransform = sourceRoot.transform;
            root.SetParentRaw(parent);
            if (position.HasValue) {
                root.position = position.Value;
                root.rotation = rotation.Value;
            } else if (worldPositionStays) {
                root.SetWorld(sourceTransform.position, sourceTransform.rotation, sourceTransform.lossyScale);
            }

            foreach (GameObject copy in copies) {
                foreach (Component component in copy.Components.ToArray()) {
                    if (component is Behaviour behaviour) {
                        Engine.Added(behaviour);
                    }
                }
            }
            return map[original];
        }

        // An object outside the scene (ScriptableObject, Sprite, ...): a field copy.
        private static Object CloneLoose(Object original) {
            Object copy = original.ShallowCopy();
            CopyGameFields(original, copy, o => o, 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Copies the fields the engine serializes (public or [SerializeField]) declared by game types.
        private static void CopyGameFields(object source, object target, Func<Object, Object> remap, int depth) {
            const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = source.GetType(); type != null && type != typeof(object) && type.Assembly != smEngineAssembly; type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(FLAGS)) {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false))) {
                        continue;
                    }
                    if (TryCopy(field.GetValue(source), field.FieldType, remap, depth, out object value)) {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static bool TryCopy(object value, Type type, Func<Object, Object> remap, int depth, out object result) {
            result = null;
            if (typeof(Object).IsAssignableFrom(type)) {
                result = value == null ? null : remap((Object)value);
                return true;
            }
            if (type.IsValueType || type == typeof(string)) {
                result = value;
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || depth >= MAX_DEPTH) {
                return false;
            }
            if (type.IsArray && type.GetArrayRank() == 1) {
                if (value != null) {
                    Array source = (Array)value;
                    Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                    for (int i = 0; i < source.Length; i++) {
                        if (TryCopy(source.GetValue(i), type.GetElementType(), remap, depth + 1, out object element)) {
                            copy.SetValue(element, i);
                        }
                    }
                    result = copy;
                }
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                if (value != null) {
                    Type elementType = type.GetGenericArguments()[0];
                    IList copy = (IList)Activator.CreateInstance(type);
                    foreach (object item in (IList)value) {
                        copy.Add(TryCopy(item, elementType, remap, depth + 1, out object element) ? element : null);
                    }
                    result = copy;
                }
                return true;
            }
            if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)) {
                if (value != null) {
                    Type actual = value.GetType();
                    object copy = actual.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                        ? Activator.CreateInstance(actual, true)
                        : RuntimeHelpers.GetUninitializedObject(actual);
                    CopyGameFields(value, copy, remap, depth + 1);
                    result = copy;
                }
                return true;
            }
            return false;
        }
    }
}
