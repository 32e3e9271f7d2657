/*
 * Monthly news popup. Display loads a TextAsset from Resources at Calendar/<year>年/<month>月, using
 * Year and Month from PlayerPrefs, and shows it under a heading built from the same values. While
 * the panel is up, the GameManager object found in Start is inactive, and Close reactivates it. On
 * first run Start also opens the BeginnerGuidance_BreakingNews tutorial once, keyed by Tutorial_3.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class BreakingNews : BaseUIForm
    {
        public Text contentHead;
        public Text content;
        private string timeText;
        private string year;
        private string month;
        private GameObject gameManagerObj;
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
            // Only HasKey gates the tutorial, so any stored Tutorial_3 value counts as seen.
            if (!PlayerPrefs.HasKey("Tutorial_3"))
            {
                OpenUIForm("BeginnerGuidance_BreakingNews");
                PlayerPrefs.SetInt("Tutorial_3", 1);
            }
            
            // GameObject.Find only returns active objects, so GameManager must be active and named
            // exactly that here. The reference is cached so Close can reactivate it after it is
            // hidden.
            gameManagerObj = GameObject.Find("GameManager");
            gameManagerObj.SetActive(false);
            if (StartProject.iPhoneX == true)
            {
                RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
                rectTransform = this.gameObject.transform as RectTransform;
                rectTransform.sizeDelta = new Vector2(0.0f, -80.0f);
                rectTransform.anchoredPosition = new Vector2(0.0f, -40.0f);
            }
        }
        public void Close()
        {
            CloseUIForm();
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            DispatchEvent(true);         
            gameManagerObj.SetActive(true);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
        }
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(true));
            // A missing key is written with its default (2008 for Year, 05 for Month) before it is
            // read, so later runs use the stored strings. With both defaults the path is
            // Calendar/2008年/05月.
            if (PlayerPrefs.HasKey("Year"))
            {
                year = PlayerPrefs.GetString("Year");
            }
            else
            {
                PlayerPrefs.SetString("Year", "2008");
                year = PlayerPrefs.GetString("Year");
            }
            if (PlayerPrefs.HasKey("Month"))
            {
                month = PlayerPrefs.GetString("Month");
            }
            else
            {
                PlayerPrefs.SetString("Month", "05");
                month = PlayerPrefs.GetString("Month");
            }
            Debug.Log("Calendar/" + year + "年/" + month+"月");
            // A TextAsset must exist at that path; otherwise txt is null and reading txt.text
            // throws.
            TextAsset txt = Resources.Load("Calendar/" + year + "年/" + month+"月") as TextAsset;
            contentHead.text = year + "年" +month+ "月" + "\n本月大事记录";
            content.text = txt.text;
        }
        public override void Hiding()
        {
            base.Hiding();
        }
    }
}
