/*
 * Singleton hub for named events. Listeners register an OnEventHandler under a string, handlers
 * for the same name are combined into one multicast delegate, and DispatchEvent calls them with
 * the name and a payload. It also holds two bool flags whose change events fire only when the
 * value actually changes.
 */
using System.Collections.Generic;
using UnityEngine;

// 主要用于管理单个游戏中的事件

public class EventManager : Singleton<EventManager>
{
    /// <summary>
    /// 是否为最下方
    /// </summary>
    private bool mouseBottom;

    /// <summary>
    /// 是否弹上窗体
    /// </summary>
    private bool mouseUp;

    public delegate void OnBoolChangeDelegate(bool mouse);

    /// <summary>
    /// 是否为最下方
    /// </summary>
    public event OnBoolChangeDelegate OnMouseBottomChange;

    public bool MouseBottom
    {
        get { return mouseBottom; }
        set
        {
            if (mouseBottom == value)
            {
                return;
            }
            if (OnMouseBottomChange != null)
            {
                // Handlers receive !mouseBottom before the field is assigned; since the value
                // changed, this equals the new value.
                OnMouseBottomChange(!mouseBottom);
            }
            mouseBottom = value;
        }
    }

    public event OnBoolChangeDelegate OnMouseUpChange;

    /// <summary>
    /// 是否弹上窗体
    /// </summary>
    public bool MouseUp
    {
        get { return mouseUp; }
        set
        {
            if (mouseUp == value)
            {
                return;
            }
            if (OnMouseUpChange != null)
            {
                OnMouseUpChange(!mouseUp);
            }
            mouseUp = value;
        }
    }

    /// <summary>
    /// 事件监听者容器
    /// </summary>
    private Dictionary<string, OnEventHandler> eventListener = new Dictionary<string, OnEventHandler>();

    /// <summary>
    /// 事件回调
    /// </summary>
    public delegate void OnEventHandler(string name, object obj);

    /// <summary>
    /// 添加监听事件
    /// </summary>
    /// <param name="name"></param>
    /// <param name="handler"></param>
    public void AddEventListener(string name, OnEventHandler handler)
    {
        // Adding the same handler twice combines it twice, so it then runs twice per dispatch.
        if (eventListener.ContainsKey(name))
        {
            eventListener[name] += handler;
        }
        else
        {
            eventListener.Add(name, handler);
        }
    }

    /// <summary>
    /// 移除监听事件
    /// </summary>
    /// <param name="name"></param>
    /// <param name="handler"></param>
    public void RemoveEventListener(string name, OnEventHandler handler)
    {
        if (!eventListener.ContainsKey(name))
        {
            return;
        }
        // When the last handler is removed the delegate becomes null, and the key is dropped so
        // ContainsKey reflects only live listeners.
        eventListener[name] -= handler;
        if (eventListener[name] == null)
        {
            eventListener.Remove(name);
        }
    }

    /// <summary>
    /// 分发事件
    /// </summary>
    /// <param name="name"></param>
    /// <param name="obj"></param>
    public void DispatchEvent(string name, object obj)
    {
        // Names with no listener are ignored. Handlers run synchronously in the order they were
        // added, and an exception stops the rest.
        if (!eventListener.ContainsKey(name))
        {
            return;
        }
        OnEventHandler handler = eventListener[name];
        if (handler == null)
        {
            return;
        }
        handler(name, obj);
    }
}
