/*
 * Three-tap tutorial popup that steps through the overlays _0 to _3. At the end it stores
 * Tutorial_2 = 1 in PlayerPrefs, closes, and raises tutorial with false.
 */
using BRARILIO;
using UnityEngine;

namespace DemoProject
{
    public class BeginnerGuidancePanel_4 : BaseUIForm
    {
        private int tapCount;
        public GameObject _0;
        public GameObject _1;
        public GameObject _2;
        public GameObject _3;
        void Awake()
        {
            //设置UI窗体的类型
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            //设置UI窗体的显示类型
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            //设置UI窗体的透明度类型
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            // Starting state before any tap: _0 and _1 visible, _2 and _3 hidden.
            _0.SetActive(true);
            _1.SetActive(true);
            _2.SetActive(false);
            _3.SetActive(false);

        }
        public void Start()
        {
            // On iPhone X the panel gets 160 units more height than its anchors span and is moved
            // down 160.
            if (StartProject.iPhoneX == true)
            {
                RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
                rectTransform = this.gameObject.transform as RectTransform;
                rectTransform.sizeDelta = new Vector2(0.0f, 160.0f);
                rectTransform.anchoredPosition = new Vector2(0.0f, -160.0f);
            }
        }
        public void OpenPanel()
        {
            // tapCount counts taps. Tap 1 swaps _1 for _2. Tap 2 hides _0 and _2 and shows _3.
            // Tap 3 finishes. tapCount is never reset, so later taps hit the default case and do
            // nothing.
            tapCount++;
            switch (tapCount)
            {
                case 1:
                    _1.SetActive(false);
                    _2.SetActive(true);
                    break;
                case 2:
                    _2.SetActive(false);
                    _0.SetActive(false);
                    _3.SetActive(true);
                    break;
                case 3:
                    // Persists completion under Tutorial_2; every tap after this one falls to the
                    // default case.
                    PlayerPrefs.SetInt("Tutorial_2", 1);
                    CloseUIForm();
                    Singleton<EventManager>.Instance.DispatchEvent("tutorial", unitEvent.SetValue(false));
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Display and Hiding only defer to the base class; unlike the other tutorial steps, they
        /// make no DispatchEvent call.
        /// </summary>
        public override void Display()
        {
            base.Display();
        }
        public override void Hiding()
        {
            base.Hiding();
        }
    }
}
