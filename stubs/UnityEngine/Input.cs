// Stand-in for the game engine's touch input, screen and event system: only what the game calls.
using System;

namespace UnityEngine {
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input {
        private static Touch[] smTouches = new Touch[0];

        public static int touchCount => smTouches.Length;

        public static Touch GetTouch(int index) => smTouches[index];

        // Follows the first touch; keeps the last position when there is none.
        public static Vector3 mousePosition { get; internal set; }

        // Stand-in only: the touches of the next frame only (cleared at the end of Engine.Step).
        public static void SetTouches(params Touch[] touches) {
            smTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
            if (smTouches.Length > 0) {
                mousePosition = smTouches[0].position;
            }
        }

        internal static void ClearFrame() { smTouches = new Touch[0]; }
    }

    public static class Screen {
        // Setters are stand-in only.
        public static float dpi { get; set; } = 160f;
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem {
        public static EventSystem current { get; } = new EventSystem();

        // No UI raycasts in the stand-in: never over a UI object.
        public bool IsPointerOverGameObject(int pointerId) => false;
    }

    public class PointerEventData {
        public PointerEventData() { }
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 delta { get; set; }
        public Vector2 position { get; set; }
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
