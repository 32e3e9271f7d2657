/*
 * Plot tutorial popup: OnPlot closes it and sends LookPlot with an empty value, and Display raises
 * coquetryUIOpen with true.
 */
using BRARILIO;
using UnityEngine;

namespace DemoProject
{
    public class BeginnerGuidance_Plot : BaseUIForm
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

        void Start()
        {
            // On iPhone X the panel gains 160 units of height over its anchors and moves down 160.
            if (StartProject.iPhoneX == true)
            {
                RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
                rectTransform = this.gameObject.transform as RectTransform;
                rectTransform.sizeDelta = new Vector2(0.0f, 160.0f);
                rectTransform.anchoredPosition = new Vector2(0.0f, -160.0f);
            }
        }
        public void OnPlot()
        {
            CloseUIForm();
            SendMessage("LookPlot", "LOOK_PLOT", string.Empty);
        }
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(true));
        }
        /// <summary>
        /// Hiding only runs the base hide and raises no event.
        /// </summary>
        public override void Hiding()
        {
            base.Hiding();
            
        }
    }
}
