/*
 * Popup cover that raises playAchievement on request and closes itself when a closeAchievement
 * event arrives.
 */
using BRARILIO;
using UnityEngine;

namespace DemoProject
{
    public class CoverPanel : BaseUIForm
    {
        void Awake()
        {
            //设置UI窗体的类型
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            //设置UI窗体的显示类型
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            //设置UI窗体的透明度类型
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            //用作成就打开播放成就动过之后关闭CoverPanel，用来解决滑动bug
            Singleton<EventManager>.Instance.AddEventListener("closeAchievement", (name, obj) =>
            {
                // The handler ignores the event name and payload and only closes this form.
                CloseUIForm();
            });
        }
        public void PlayAccomplishment()
        {
            Singleton<EventManager>.Instance.DispatchEvent("playAchievement", null);
        }
    }
}
