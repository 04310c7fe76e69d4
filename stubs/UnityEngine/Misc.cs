// Stands in for the engine's input, screen, GUI, log, layers, vibration, resources, PlayerPrefs and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch {
    public int fingerId { get; }
    public Vector2 position { get; set; }
    public TouchPhase phase { get; set; }
}

public static class Input {
    internal static Touch[] smTouches = new Touch[0];

    public static int touchCount => smTouches.Length;
    public static Touch GetTouch(int index) => smTouches[index];
    public static Vector3 mousePosition { get; internal set; }

    // Stand-in only: the touches of the next frame (cleared at its end); the first one moves mousePosition.
    public static void SetTouches(params Touch[] touches) {
        smTouches = touches;
        if (touches.Length > 0) {
            mousePosition = touches[0].position;
        }
    }
}

public static class Screen {
    /// <summary>
    /// These values are fixed here, while Unity reports the device's dpi and the current screen
    /// width.
    /// </summary>
    public static float dpi => 160;
    public static int width => 1080;
}

public static class GUI {
    internal static Vector2? smClick;
    private static string smClickText;

    // Stand-in only: the click (pixels, y down) and the text typed into a clicked field that the next frame's OnGUI answers.
    public static void SetClick(Vector2 point, string text = null) {
        smClick = point;
        smClickText = text;
    }

    private static bool Clicked(Rect position) => smClick.HasValue && position.Contains(smClick.Value);

    public static void Label(Rect position, string text) { }

    public static bool Button(Rect position, string text) => Clicked(position);

    public static string TextField(Rect position, string text) => Clicked(position) && smClickText != null ? smClickText : text;

    public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) =>
        Clicked(position) ? leftValue + (rightValue - leftValue) * ((smClick.Value.x - position.x) / position.width) : value;

    public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) {
        if (!Clicked(position)) {
            return selected;
        }
        int rows = (texts.Length + xCount - 1) / xCount;
        int column = (int)((smClick.Value.x - position.x) / (position.width / xCount));
        int index = (int)((smClick.Value.y - position.y) / (position.height / rows)) * xCount + column;
        return index < texts.Length ? index : selected;
    }
}

public static class Debug {
    // Stand-in only: raised with each logged message.
    public static event Action<string> OnLogged;

    public static void Log(object message) {
        string text = message?.ToString() ?? "Null";
        Console.WriteLine(text);
        OnLogged?.Invoke(text);
    }
}

public struct LayerMask {
    private static readonly Dictionary<string, int> smLayers = new Dictionary<string, int>();

    /// <summary>
    /// An unknown name gets the next free number from 6 up and keeps it, while Unity returns -1 for
    /// a layer that is not defined.
    /// </summary>
    public static int NameToLayer(string layerName) => smLayers.TryGetValue(layerName, out int layer) ? layer : smLayers[layerName] = smLayers.Count + 6;
}

public static class Handheld {
    /// <summary>
    /// Only logs, while Unity vibrates the device.
    /// </summary>
    public static void Vibrate() => Debug.Log("Vibrate");
}

public class TextAsset : Object {
    public TextAsset(string text) { this.text = text; }

    public string text { get; }
}

public static class Resources {
    public static T Load<T>(string path) where T : Object {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
        // Only a .json file beside the program can be found here, read as a TextAsset, while Unity
        // loads assets of any type from Resources folders.
        return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
    }
}

public static class PlayerPrefs {
    private static string smPath = "PlayerPrefs.json";
    private static Dictionary<string, object> smValues;

    // Stand-in only: keeps the prefs in that JSON file (read now), or with null in memory only, starting empty.
    public static void SetPath(string path) {
        smPath = path;
        Load();
    }

    private static Dictionary<string, object> Values => smValues ?? Load();

    private static Dictionary<string, object> Load() {
        smValues = new Dictionary<string, object>();
        if (smPath != null && File.Exists(smPath)) {
            foreach (var (key, value) in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(smPath))) {
                smValues[key] = value.ValueKind == JsonValueKind.Number ? value.GetInt32() : value.GetString();
            }
        }
        return smValues;
    }

    public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
    public static void SetInt(string key, int value) => Set(key, value);
    public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
    public static void SetString(string key, string value) => Set(key, value ?? "");
    public static bool HasKey(string key) => Values.ContainsKey(key);

    public static void DeleteAll() {
        Values.Clear();
        Save();
    }

    private static void Set(string key, object value) {
        Values[key] = value;
        // Each change is written to the file at once, while Unity writes prefs on PlayerPrefs.Save
        // or at quit.
        Save();
    }

    private static void Save() {
        if (smPath != null) {
            File.WriteAllText(smPath, JsonSerializer.Serialize(smValues, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}

public static class JsonUtility {
    /// <summary>
    /// Public properties are serialized along with public fields, and private [SerializeField]
    /// fields are not, unlike Unity's JsonUtility.
    /// </summary>
    private static readonly JsonSerializerOptions smOptions = new JsonSerializerOptions { IncludeFields = true };

    public static T FromJson<T>(string json) => string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json, smOptions);

    public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), smOptions);
}
