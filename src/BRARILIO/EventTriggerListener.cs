/*
 * Turns pointer click, down and up events on a GameObject into optional callbacks that receive
 * that GameObject. Get adds the component on first request, so repeated calls reuse one listener
 * per object. BaseUIForm uses it to wire buttons.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BRARILIO
{
    /// <summary>
    /// UI事件监听器：点击、按下、抬起
    /// </summary>
    public class EventTriggerListener : EventTrigger
    {
        public delegate void VoidDelegate(GameObject go);
        /// <summary>
        /// Each event holds one delegate. Assigning a delegate replaces the old handler, and an
        /// unset delegate is skipped when its event fires.
        /// </summary>
        public VoidDelegate onClick;
        public VoidDelegate onDown;
        public VoidDelegate onUp;

        /// <summary>
        /// 得到监听器组件，没有时添加
        /// </summary>
        public static EventTriggerListener Get(GameObject go)
        {
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null)
            {
                listener = go.AddComponent<EventTriggerListener>();
            }
            return listener;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null)
            {
                onClick(gameObject);
            }
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null)
            {
                onDown(gameObject);
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null)
            {
                onUp(gameObject);
            }
        }
    }
}
