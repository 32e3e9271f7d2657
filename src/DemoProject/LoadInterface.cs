/*
 * A loading screen that restores the saved music and effect volumes, defaulting each to 1 and
 * saving that default. It advances its slider by one on every "LoadingSchedule" message. On a
 * "LoadInterface" message it closes itself and opens the opening animation on the first run, or
 * the main menu after that.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;
using RoomUnit;
namespace DemoProject
{
    public class LoadInterface : BaseUIForm
    {
        // 滑动条，用于加载读取进程显示
        public Slider slider;
        private float time = 2;
        // Use this for initialization
        void Start()
        {
            CurrentUIType.UIForms_Type = UIFormType.Normal;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.Normal;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            //每次打开游戏，初始化游戏音量
            float _BGMValue = 1;
            float _EffectValue = 1;
            // A missing key is written with 1 so later reads find a saved value.
            if (PlayerPrefs.HasKey("Music_Value"))
            {
                _BGMValue = PlayerPrefs.GetFloat("Music_Value");
            }
            else
            {
                PlayerPrefs.SetFloat("Music_Value", 1);
            }
            if (PlayerPrefs.HasKey("Sound_Value")){
                _EffectValue = PlayerPrefs.GetFloat("Sound_Value");
            }
            else
            {
                PlayerPrefs.SetFloat("Sound_Value", 1);
            }
            UnitySingleton<AudioManager>.Instance.AlterBgmVolume(_BGMValue);
            UnitySingleton<AudioManager>.Instance.AlterEffectVolume(_EffectValue);

            ReceiveMessage("LoadInterface", delegate (KeyValuesUpdate p)
            {
                /*所有场景加载进程跳转完毕，关闭数据更新界面。*/
                CloseUIForm();
                /*第一次游戏，打开动画演示界面。*/
                if (PlayerPrefs.HasKey("Tutorial_1"))
                {
                    UIManager.GetInstance().ShowUIForms("MainMenuPanel");
                }
                else
                {
                    UIManager.GetInstance().ShowUIForms("OpenAnimationPanel");
                    PlayerPrefs.SetInt("Tutorial_1", 1);
                }
            });
            ReceiveMessage("LoadingSchedule", delegate (KeyValuesUpdate p)
            {
                // Each message adds 1; the slider's maximum decides how many messages fill it.
                slider.value++;
            });
        }
        public override void Display()
        {
            base.Display();
            // Sends false when shown and true when hidden.
            DispatchEvent(false);
        }
        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
    }
}
