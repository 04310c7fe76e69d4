// Stand-in for the game engine's UI components and immediate-mode GUI: only what the game calls.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public Color color { get; set; } = Color.white;

        internal override void CopyFrom(Component source, Func<Object, Object> remap) {
            Image from = (Image)source;
            sprite = from.sprite;
            fillAmount = from.fillAmount;
            color = from.color;
        }
    }

    public class Text : Behaviour {
        public string text { get; set; } = "";

        internal override void CopyFrom(Component source, Func<Object, Object> remap) { text = ((Text)source).text; }
    }

    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
        public RectTransform content { get; set; }

        // 0 shows the content's left edge, 1 its right edge: x = -p * (content width - view width).
        public float horizontalNormalizedPosition {
            get {
                float range = ScrollRange();
                return range == 0f ? 0f : -content.localPosition.x / range;
            }
            set {
                if (content == null) {
                    return;
                }
                Vector3 position = content.localPosition;
                position.x = -value * ScrollRange();
                content.localPosition = position;
            }
        }

        private float ScrollRange() {
            RectTransform view = transform as RectTransform;
            if (content == null) {
                return 0f;
            }
            return content.rect.width - (view == null ? 0f : view.rect.width);
        }

        public void OnBeginDrag(PointerEventData eventData) { }

        public void OnDrag(PointerEventData eventData) {
            if (content != null) {
                Vector3 position = content.localPosition;
                position.x += eventData.delta.x;
                content.localPosition = position;
            }
        }

        public void OnEndDrag(PointerEventData eventData) { }

        internal override void CopyFrom(Component source, Func<Object, Object> remap) {
            RectTransform from = ((ScrollRect)source).content;
            content = from == null ? null : (RectTransform)remap(from);
        }
    }
}

namespace UnityEngine {
    // Immediate mode: answers the one click point given for the frame (x right, y down, pixels).
    public static class GUI {
        private static Vector2? smClick;
        private static string smClickText;

        // Stand-in only: the click (and typed text) that the next frame's OnGUI sees.
        public static void SetClick(Vector2 point, string text = null) {
            smClick = point;
            smClickText = text;
        }

        internal static void ClearFrame() {
            smClick = null;
            smClickText = null;
        }

        private static bool Clicked(Rect position) => smClick.HasValue && position.Contains(smClick.Value);

        public static void Label(Rect position, string text) { }

        public static bool Button(Rect position, string text) => Clicked(position);

        public static string TextField(Rect position, string text) =>
            Clicked(position) && smClickText != null ? smClickText : text;

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) {
            if (!Clicked(position) || position.width <= 0f) {
                return value;
            }
            float fraction = (smClick.Value.x - position.x) / position.width;
            return leftValue + (rightValue - leftValue) * fraction;
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) {
            if (!Clicked(position) || texts == null || texts.Length == 0 || xCount <= 0) {
                return selected;
            }
            int rows = (texts.Length + xCount - 1) / xCount;
            int column = (int)((smClick.Value.x - position.x) / (position.width / xCount));
            int row = (int)((smClick.Value.y - position.y) / (position.height / rows));
            int index = row * xCount + column;
            return index < texts.Length ? index : selected;
        }
    }
}
