/*
 * First tutorial step: a fixed form whose OpenPanel closes it and opens BeginnerGuidancePanel_2,
 * while Display and Hiding send the base DispatchEvent with false and true.
 */
using BRARILIO;
using UnityEngine;

namespace DemoProject
{
    public class BeginnerGuidancePanel_1 : BaseUIForm
    {
        void Awake()
        {
            //设置UI窗体的类型
            CurrentUIType.UIForms_Type = UIFormType.Fixed;
            //设置UI窗体的显示类型
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            //设置UI窗体的透明度类型
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }
        public void OpenPanel()
        {
            CloseUIForm();
            OpenUIForm("BeginnerGuidancePanel_2");
        }
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
        }
        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
    }
}
