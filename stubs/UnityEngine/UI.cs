// Stands in for the engine's event system and UI components.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems {
    /// <summary>
    /// Imitates the engine's event system, drag handlers and UI components on top of the stub
    /// engine's behaviours and touches.
    /// </summary>
    public class EventSystem {
        public static EventSystem current { get; } = new EventSystem();

        // Whether the touch with that finger id lies over a shown Image, as the engine's raycast of UI graphics
        // finds it: the rect of the image's RectTransform around its position, in screen pixels.
        public bool IsPointerOverGameObject(int pointerId) {
            for (int i = 0; i < Input.touchCount; i++) {
                Touch touch = Input.GetTouch(i);
                if (touch.fingerId == pointerId && Engine.smBehaviours.Exists(b => b is UI.Image && b.mLive && b.transform is RectTransform r
                        && r.rect.Contains(touch.position - (Vector2)r.position))) {
                    return true;
                }
            }
            return false;
        }
    }

    public class PointerEventData {
        public Vector2 delta { get; set; }
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class Text : Behaviour {
        public string text { get; set; } = "";
    }

    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
        public RectTransform content { get; set; }

        public float horizontalNormalizedPosition {
            get => Range == 0 ? 0 : -content.localPosition.x / Range;
            set => SetContentX(-value * Range);
        }

        private float Range => content.rect.width - (transform is RectTransform view ? view.rect.width : 0);

        private void SetContentX(float x) {
            Vector3 position = content.localPosition;
            position.x = x;
            content.localPosition = position;
        }

        public void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Unlike Unity's ScrollRect, a drag moves the content by the raw delta, with no clamping,
        /// elasticity or inertia.
        /// </summary>
        public void OnDrag(PointerEventData eventData) => SetContentX(content.localPosition.x + eventData.delta.x);
        public void OnEndDrag(PointerEventData eventData) { }
    }
}
