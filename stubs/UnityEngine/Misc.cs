// Stand-in for the game engine's logging, layers and vibration: only what the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Debug {
        // Stand-in only: raised with each logged message.
        public static event Action<string> OnLogged;

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }

        private static void Write(string prefix, object message) {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(prefix + text);
            if (OnLogged != null) {
                OnLogged(text);
            }
        }
    }

    public struct LayerMask {
        private static readonly Dictionary<string, int> smLayers = new Dictionary<string, int> { { "Default", 0 }, { "UI", 5 } };
        private static int smNextLayer = 8;

        // "Default" 0, "UI" 5, other names 8, 9, ... in the order first asked.
        public static int NameToLayer(string layerName) {
            if (!smLayers.TryGetValue(layerName, out int layer)) {
                layer = smNextLayer++;
                smLayers[layerName] = layer;
            }
            return layer;
        }
    }

    public static class Handheld {
        // No device: logs "Vibrate".
        public static void Vibrate() { Debug.Log("Vibrate"); }
    }
}
