/*
 * Second tutorial step. The first OpenPanel call starts a 2-second countdown and raises showRole.
 * A second call, or the countdown running out, closes the form, raises roleRead with true and
 * shows ReadLetterWindow.
 */
using RoomUnit;
using BRARILIO;
using UnityEngine;

namespace DemoProject
{
    public class BeginnerGuidancePanel_2 : BaseUIForm
    {
        /// <summary>
        /// Set by the first OpenPanel. It arms both the Update countdown and the early finish on
        /// the next OpenPanel.
        /// </summary>
        private bool timebool=false;
        /// <summary>
        /// Seconds left before Update finishes the step, reduced by frame time once timebool is
        /// set.
        /// </summary>
        private float time = 2;
        void Awake()
        {
            //设置UI窗体的类型
            CurrentUIType.UIForms_Type = UIFormType.Fixed;
            //设置UI窗体的显示类型
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            //设置UI窗体的透明度类型
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }

        void Update()
        {
            if (timebool)
            {
                if (time > 0)
                    time -= Time.deltaTime;
                else
                {
                    CloseUIForm();
                    Singleton<EventManager>.Instance.DispatchEvent("roleRead", new UnitEventClass<bool>().SetValue(true));
                    Singleton<UnitUIManager>.Instance.ShowUIForms("ReadLetterWindow");
                    // Setting time to 10000 keeps the countdown from repeating the hand-off for
                    // that many seconds.
                    time = 10000;
                }
            }
        }
        public void OpenPanel()
        {
            if (timebool)
            {
                CloseUIForm();
                Singleton<EventManager>.Instance.DispatchEvent("roleRead", new UnitEventClass<bool>().SetValue(true));
                Singleton<UnitUIManager>.Instance.ShowUIForms("ReadLetterWindow");
                // Uses the same far-off value as Update, so the countdown does not fire after an
                // early finish.
                time = 10000;
            }
            else
            {
                timebool = true;
                Singleton<EventManager>.Instance.DispatchEvent("showRole", null);
            }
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
