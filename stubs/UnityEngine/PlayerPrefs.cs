// Stand-in for the game engine's PlayerPrefs, kept in a flat JSON file: only what the game calls.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        private const string DEFAULT_PATH = "PlayerPrefs.json";

        private static string smPath = DEFAULT_PATH;
        private static Dictionary<string, object> smValues;

        // Stand-in only: keeps the prefs in that file (loading it now), or in memory only (empty) with null.
        public static void SetPath(string path) {
            smPath = path;
            smValues = null;
            Load();
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;

        public static void SetInt(string key, int value) { Set(key, value); }

        public static float GetFloat(string key, float defaultValue = 0f) {
            if (!Values.TryGetValue(key, out object value)) {
                return defaultValue;
            }
            return value is float f ? f : (value is int i ? i : defaultValue);
        }

        public static void SetFloat(string key, float value) { Set(key, value); }

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key) {
            if (Values.Remove(key)) {
                Save();
            }
        }

        public static void DeleteAll() {
            Values.Clear();
            Save();
        }

        public static void Save() {
            if (smPath == null || smValues == null) {
                return;
            }
            using (MemoryStream stream = new MemoryStream()) {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true })) {
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, object> pair in smValues) {
                        if (pair.Value is int i) {
                            writer.WriteNumber(pair.Key, i);
                        } else if (pair.Value is float f) {
                            writer.WriteNumber(pair.Key, f);
                        } else {
                            writer.WriteString(pair.Key, (string)pair.Value);
                        }
                    }
                    writer.WriteEndObject();
                }
                File.WriteAllBytes(smPath, stream.ToArray());
            }
        }

        private static Dictionary<string, object> Values {
            get {
                if (smValues == null) {
                    Load();
                }
                return smValues;
            }
        }

        private static void Set(string key, object value) {
            Values[key] = value;
            Save();
        }

        private static void Load() {
            smValues = new Dictionary<string, object>();
            if (smPath == null || !File.Exists(smPath)) {
                return;
            }
            JsonDocument document;
            try {
                document = JsonDocument.Parse(File.ReadAllText(smPath));
            } catch (JsonException) {
                Debug.LogWarning("PlayerPrefs: " + smPath + " is not valid JSON; starting empty");
                return;
            }
            using (document) {
                foreach (JsonProperty property in document.RootElement.EnumerateObject()) {
                    JsonElement value = property.Value;
                    if (value.ValueKind == JsonValueKind.String) {
                        smValues[property.Name] = value.GetString();
                    } else if (value.ValueKind == JsonValueKind.Number) {
                        if (value.TryGetInt32(out int i)) {
                            smValues[property.Name] = i;
                        } else {
                            smValues[property.Name] = (float)value.GetDouble();
                        }
                    }
                }
            }
        }
    }
}
