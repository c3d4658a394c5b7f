// Stand-in for Unity's UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI: events with
// listeners, the pointer, drag and cancel handler interfaces a host calls to deliver input, and the
// UI components with their values (nothing is drawn).
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }

        public void Invoke()
        {
            foreach (var call in m_Listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
    }

    public interface IEventSystemHandler
    {
    }

    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float m_FillAmount = 1;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>The sprite's size in pixels, at 100 pixels a unit.</summary>
        public void SetNativeSize()
        {
            var rect = transform as RectTransform;
            if (sprite && rect != null)
                rect.sizeDelta = sprite.size * 100;
        }
    }

    public class RawImage : Graphic
    {
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only the button's own flag is checked; in Unity a CanvasGroup that is not
            // interactable also blocks the click.
            if (interactable && isActiveAndEnabled)
                onClick.Invoke();
        }
    }

    /// <summary>A horizontal scroll view: a drag of contentWidth pixels moves the position across the whole content.</summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>Stand-in only: how many pixels a drag takes to cross the whole content.</summary>
        public float contentWidth = 1000;
        public float decelerationRate = 0.135f;
        public Vector2 velocity;
        float m_Position;
        bool m_Dragging;

        public float horizontalNormalizedPosition
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = true;
            velocity = Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            // The position is never clamped to 0..1 here, while Unity's ScrollRect springs back or
            // clamps according to its movement type.
            m_Position -= eventData.delta.x / contentWidth;
            if (Time.unscaledDeltaTime > 0)
                velocity = eventData.delta / Time.unscaledDeltaTime;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        protected virtual void LateUpdate()
        {
            // The velocity decays but never moves the content; in Unity, inertia keeps scrolling
            // the content by the velocity after the drag ends.
            if (!m_Dragging)
                velocity *= Mathf.Pow(decelerationRate, Time.unscaledDeltaTime);
        }
    }
}
