// Stand-in for the Unity engine: UnityEvents, the UI components (no drawing) and the pointer
// interfaces of the event system.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call set in a view: a method on the target's first component that has it, with an optional argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string method;
        public string arg;

        internal void Invoke()
        {
            if (!target) return;
            foreach (var c in target.GetComponents<MonoBehaviour>())
            {
                var m = Engine.FindMethod(c.GetType(), method, arg == null ? 0 : 1);
                if (m == null) continue;
                m.Invoke(c, arg == null ? null : new[] { Serialization.ConvertText(arg, m.GetParameters()[0].ParameterType) });
                return;
            }
            throw new MissingMethodException(target.name + " has no component with " + method);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_Calls = new List<PersistentCall>();

        protected void InvokePersistent()
        {
            foreach (var call in m_Calls.ToArray()) call.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (var l in _listeners.ToArray()) l();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (var l in _listeners.ToArray()) l(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// In this stub, position reads the mouse when it is asked for. In Unity the input module
        /// stores the position when it builds the event.
        /// </summary>
        public Vector2 position { get { return Input.mousePosition; } }
    }

    public class UIBehaviour : MonoBehaviour { }

    /// <summary>
    /// These handlers are empty here, while Unity's EventTrigger runs the matching entries of its
    /// triggers list.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only interactable is checked here. Unity's Button also requires the left button and
            // an active, interactable component.
            if (interactable) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }

        /// <summary>Kept between minValue and maxValue.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Math.Max(m_MinValue, Math.Min(m_MaxValue, value));
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public bool vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 _normalizedPosition = Vector2.one;

        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            // Unity moves the content when this is set; this stub only stores the value and raises
            // onValueChanged at once.
            set { _normalizedPosition = value; onValueChanged.Invoke(value); }
        }

        /// <summary>Host use: scrolls the content to y and raises onValueChanged.</summary>
        public void ScrollTo(float y)
        {
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
            onValueChanged.Invoke(_normalizedPosition);
        }
    }
}
