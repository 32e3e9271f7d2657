/*
 * Tutorial popup for the news screen; BreakingNews opens it once, and its Close only closes the
 * form without raising any event.
 */
using BRARILIO;
using UnityEngine;

namespace DemoProject {
    public class BeginnerGuidance_BreakingNews : BaseUIForm {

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
        }
    }
}
