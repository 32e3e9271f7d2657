/*
 * The main menu form. Pressing Btn_Start closes it and opens the fixed form and "Menu Panel". On
 * the first run it also opens the beginner guidance; otherwise it raises "showRole". Both paths
 * then raise "begin".
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;
using RoomUnit;
namespace DemoProject
{
    public class MainMenuPanel : BaseUIForm
    {
        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.Normal;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            /*按钮响应，开始新的游戏。*/
            RigisterButtonObjectEvent("Btn_Start", delegate (GameObject p)
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
                //用户没进行过引导流程
                if (!PlayerPrefs.HasKey("Tutorial_2"))
                {
                    // Tutorial_2 is not written here, so the guidance path repeats until other
                    // code sets it.
                    CloseUIForm();
                    OpenUIForm("FixedForm");
                    OpenUIForm("Menu Panel");
                    OpenUIForm("BeginnerGuidancePanel_1");
                    Singleton<EventManager>.Instance.DispatchEvent("tutorial", unitEvent.SetValue(true));
                }
                else
                {
                    CloseUIForm();
                    OpenUIForm("FixedForm");
                    OpenUIForm("Menu Panel");
                    Singleton<EventManager>.Instance.DispatchEvent("showRole", null);
                }
                // Raised on both paths, after the forms open.
                Singleton<EventManager>.Instance.DispatchEvent("begin", unitEvent.SetValue(true));
            });
        }
        // Use this for initialization
        void Start()
        {
            /// iPhone X适配 此为S级界面 全屏UI缩进
            if (StartProject.iPhoneX)
            {
                var rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform = gameObject.transform as RectTransform;
                // On iPhone X, shrinks the rect by 80 in height and moves it down by 40.
                rectTransform.sizeDelta = new Vector2(0, -80);
                rectTransform.anchoredPosition = new Vector2(0, -40);
            }
        }
    }
}
