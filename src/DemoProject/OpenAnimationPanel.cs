/*
 * A first-run tutorial form. JumpMenu closes it and opens the main menu, and it sends
 * DispatchEvent(false) when shown and true when hidden.
 */
using UnityEngine;
using BRARILIO;
/// <summary>
/// 此为 玩家在第一次进入游戏的时候给玩家做的一个教学
/// </summary>
namespace DemoProject
{
    public class OpenAnimationPanel : BaseUIForm
    {
        public void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.Normal;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }

        public void JumpMenu()
        //=====>按钮响应，与UI的交互，检测是否触碰区域是指会触发改区域的点击事件
        {
            //跳转主页
            CloseUIForm();
            OpenUIForm("MainMenuPanel");
        }

        /// <summary>
        /// 发送预备界面即将被展示的通知
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
        }

        /// <summary>
        /// 发送预备界面即将被隐藏的通知。
        /// </summary>
        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
    }
}
