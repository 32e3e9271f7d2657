/*
 * Base for UI forms that UIManager shows and closes. Display, Redisplay and Freeze all activate
 * the form's GameObject and Hiding deactivates it, so a frozen form stays visible under the one
 * above it. CurrentUIType tells UIManager where to parent the form and how to stack it; the
 * subclasses shown here set it in Awake. The protected helpers forward to UIManager,
 * MessageCenter, EventManager and EventTriggerListener.
 */
using RoomUnit;
using UnityEngine;

namespace BRARILIO
{
    /// <summary>
    /// UI窗体父类：窗体类型、四种状态（显示、隐藏、重新显示、冻结）与常用方法
    /// </summary>
    public class BaseUIForm : MonoBehaviour
    {
        private UIType _CurrentUIType = new UIType();

        /// <summary>
        /// 当前UI窗体类型
        /// </summary>
        public UIType CurrentUIType
        {
            get { return _CurrentUIType; }
            set { _CurrentUIType = value; }
        }

        /// <summary>
        /// 面板开关事件的内容（"openPanel"）
        /// </summary>
        protected UnitEventClass<bool> unitEvent = new UnitEventClass<bool>();

        #region 窗体的四种状态

        /// <summary>
        /// 显示状态
        /// </summary>
        public virtual void Display()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 隐藏状态
        /// </summary>
        public virtual void Hiding()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 重新显示状态
        /// </summary>
        public virtual void Redisplay()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 冻结状态
        /// </summary>
        public virtual void Freeze()
        {
            gameObject.SetActive(true);
        }

        #endregion

        #region 封装子类常用的方法

        /// <summary>
        /// 注册按钮事件：按名字（任意层级）找到子节点，点击时调用
        /// </summary>
        protected void RigisterButtonObjectEvent(string buttonName, EventTriggerListener.VoidDelegate delHandle)
        {
            // The search reaches any depth, and a missing button leaves nothing registered, with
            // no error.
            Transform button = FindChild(transform, buttonName);
            if (button != null)
            {
                // Assigning onClick replaces any handler registered earlier for that button.
                EventTriggerListener.Get(button.gameObject).onClick = delHandle;
            }
        }

        private static Transform FindChild(Transform parent, string childName)
        {
            // Direct children are checked before descending, so a direct child wins over a deeper
            // match with the same name. The deeper search is depth-first in child order.
            Transform found = parent.Find(childName);
            if (found != null)
            {
                return found;
            }
            for (int i = 0; i < parent.childCount; i++)
            {
                found = FindChild(parent.GetChild(i), childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// 打开UI窗体
        /// </summary>
        protected void OpenUIForm(string uiFormName)
        {
            UIManager.GetInstance().ShowUIForms(uiFormName);
        }

        /// <summary>
        /// 关闭当前UI窗体（以类名为窗体名）
        /// </summary>
        protected void CloseUIForm()
        {
            // Closes the form registered under this class's name. For example, PropertiesWindow
            // closes "PropertiesWindow", so this only finds the form when its config key matches
            // the class name.
            UIManager.GetInstance().CloseUIForms(GetType().Name);
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        protected void SendMessage(string msgType, string msgName, object msgContent)
        {
            MessageCenter.SendMessage(msgType, new KeyValuesUpdate(msgName, msgContent));
        }

        /// <summary>
        /// 接收消息
        /// </summary>
        protected void ReceiveMessage(string messageType, MessageCenter.DelMessageDelivery handler)
        {
            MessageCenter.AddMsgListener(messageType, handler);
        }

        /// <summary>
        /// 面板开关事件：false 时房间不响应点击
        /// </summary>
        protected void DispatchEvent(bool value)
        {
            // Sends "openPanel"; other code reads false as "a panel is open, rooms ignore clicks".
            Singleton<EventManager>.Instance.DispatchEvent("openPanel", unitEvent.SetValue(value));
        }

        #endregion
    }
}
