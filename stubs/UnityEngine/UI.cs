// Stands in for the engine's event system and UI components.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems {
    public class EventSystem {
        public static EventSystem current { get; } = new EventSystem();

        public bool IsPointerOverGameObject(int pointerId) => false;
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

        internal override void CopyFrom(Component source, Func<Object, Object> remap) {
            sprite = ((Image)source).sprite;
            fillAmount = ((Image)source).fillAmount;
        }
    }

    public class Text : Behaviour {
        public string text { get; set; } = "";

        internal override void CopyFrom(Component source, Func<Object, Object> remap) => text = ((Text)source).text;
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
        public void OnDrag(PointerEventData eventData) => SetContentX(content.localPosition.x + eventData.delta.x);
        public void OnEndDrag(PointerEventData eventData) { }

        internal override void CopyFrom(Component source, Func<Object, Object> remap) => content = (RectTransform)remap(((ScrollRect)source).content);
    }
}
