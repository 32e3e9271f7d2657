/*
 * The fixed menu form. It maps menu button numbers to the forms they open and sets the menu
 * animator's "anim" parameter from "MenuAnim" messages. A "Scenario" message opens the letter
 * window.
 */
using UnityEngine;
using UnityEngine.UI;
using BRARILIO;
using RoomUnit;
namespace DemoProject
{
    public class MenuPanel : BaseUIForm
    {
        public Animator anim;

        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.Fixed;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            /*通讯模块，动画完成。*/
            ReceiveMessage("MenuAnim", delegate (KeyValuesUpdate p)
            {
                // The message values must be a string array with a numeric second element;
                // int.Parse throws if it is not a number.
                string[] s = p.Values as string[];
                anim.SetInteger("anim", int.Parse(s[1]));
            });
            ReceiveMessage("Scenario", delegate (KeyValuesUpdate p) { OpenUIForm("ReadLetterWindow"); });
        }
        // Use this for initialization
        void Start() {
            /// iPhone X适配 此为S级界面 全屏UI缩进
            if (StartProject.iPhoneX)
            {
                var rectTransform = gameObject.GetComponent<RectTransform>();
                rectTransform = gameObject.transform as RectTransform;
                rectTransform.sizeDelta = new Vector2(0, -80);
                rectTransform.anchoredPosition = new Vector2(0, -40);
            }
        }
        /*处理菜单选项响应事件*/
        public void OnMenuButton(int value)
        {
            // Sends DispatchEvent(false) before the chosen form opens.
            DispatchEvent(false);
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // Values 4 and any unlisted value open nothing, but the event is still sent and the
            // animation still resets.
            switch (value)
            {
                case 1:
                    OpenUIForm("ScenarioPanel");
                    break;
                case 2:
                    OpenUIForm("GameStore");
                    break;
                case 3:
                    OpenUIForm("AccomplishmentPanel");
                    break;
                case 5:
                    OpenUIForm("TeamWindow");
                    break;
                case 6:
                    OpenUIForm("SetPanel");
                    break;
                default:
                    break;
            }
            // Sets "anim" back to 0 after every press.
            anim.SetInteger("anim", 0);
        }
    }
}
