/*
 * Coming-soon popup that pays 50 coins on close through a PlotMoney message, plays the click sound
 * and raises coquetryUIOpen with false.
 */
using BRARILIO;
using UnityEngine;

namespace DemoProject
{
    public class ComingSoonPanel : BaseUIForm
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
            // On iPhone X the panel is made 80 units shorter than its anchors span and is moved
            // down 40.
            if (StartProject.iPhoneX == true)
            {
                RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
                rectTransform = this.gameObject.transform as RectTransform;
                rectTransform.sizeDelta = new Vector2(0.0f, -80.0f);
                rectTransform.anchoredPosition = new Vector2(0.0f, -40.0f);
            }
        }
        void Update()
        {
        }
        public void Close() //关闭时奖励50金币
        {
            CloseUIForm();
            // The amount goes as the string 50, the same form AccomplishmentPanel uses for its
            // rewards.
            SendMessage("PlotMoney", "PLOT_MONEY", "50");
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
        }
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            // Raises coquetryClose with true, a different event name from the coquetryUIOpen that
            // Close sends.
            Singleton<EventManager>.Instance.DispatchEvent("coquetryClose", unitEvent.SetValue(true));
        }

        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
    }
}
