/*
 * Cat tutorial popup; closing it closes the form first, then raises catTutorial and firstTouch in
 * that order, both with a null payload.
 */
using BRARILIO;
using UnityEngine;

namespace DemoProject
{
    public class BeginnerGuidance_Cat : BaseUIForm
    {
        void Awake()
        {
            //设置UI窗体的类型
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            //设置UI窗体的显示类型
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            //设置UI窗体的透明度类型
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }
        public void Close()
        {
            CloseUIForm();
            Singleton<EventManager>.Instance.DispatchEvent("catTutorial", null);
            Singleton<EventManager>.Instance.DispatchEvent("firstTouch", null);
        }
        public override void Display()
        {
            base.Display();
            // Sends false on show and true on hide through the base DispatchEvent.
            DispatchEvent(false);
        }
        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
    }
}
