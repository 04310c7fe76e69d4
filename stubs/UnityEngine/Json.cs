// Stand-in for the game engine's JsonUtility, handed on to System.Text.Json: only what the game calls.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine {
    public static class JsonUtility {
        private static readonly JsonSerializerOptions smOptions = new JsonSerializerOptions {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        public static T FromJson<T>(string json) {
            if (string.IsNullOrWhiteSpace(json)) {
                return default(T);
            }
            return JsonSerializer.Deserialize<T>(json, smOptions);
        }

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), smOptions);

        // As the engine: public fields and [SerializeField] fields, no properties, nothing [NonSerialized].
        private static void FieldsOnly(JsonTypeInfo typeInfo) {
            if (typeInfo.Kind != JsonTypeInfoKind.Object) {
                return;
            }
            for (int i = typeInfo.Properties.Count - 1; i >= 0; i--) {
                FieldInfo field = typeInfo.Properties[i].AttributeProvider as FieldInfo;
                if (field == null || field.IsDefined(typeof(NonSerializedAttribute), false)) {
                    typeInfo.Properties.RemoveAt(i);
                }
            }
            const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = typeInfo.Type; type != null && type != typeof(object); type = type.BaseType) {
                foreach (FieldInfo field in type.GetFields(FLAGS)) {
                    if (!field.IsDefined(typeof(SerializeField), false) || field.IsDefined(typeof(NonSerializedAttribute), false)) {
                        continue;
                    }
                    JsonPropertyInfo property = typeInfo.CreateJsonPropertyInfo(field.FieldType, field.Name);
                    property.Get = field.GetValue;
                    property.Set = field.SetValue;
                    typeInfo.Properties.Add(property);
                }
            }
        }
    }
}
