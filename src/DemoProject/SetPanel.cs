/*
 * Settings pop-up with music and sound sliders. Display loads the saved values into the sliders,
 * writing 1 for any missing key. Close saves the slider values, applies them to AudioManager,
 * closes the form and reopens the room's interaction the same way the other screens do.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;
using RoomUnit;

namespace DemoProject
{
    public class SetPanel : BaseUIForm
    {
        //音乐进度条
        public Slider music;
        //音效进度条
        public Slider sound;

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }
        /// <summary>
        /// 关闭页面
        /// </summary>
        public void Close()
        {
            // In this class the volumes are saved and applied only in Close.
            PlayerPrefs.SetFloat("Music_Value", music.value);
            PlayerPrefs.SetFloat("Sound_Value", sound.value);
            UnitySingleton<AudioManager>.Instance.AlterBgmVolume(music.value);
            UnitySingleton<AudioManager>.Instance.AlterEffectVolume(sound.value);
            CloseUIForm();
            // Back to the room: its taps and the cat's begging resume, as after the other screens.
            DispatchEvent(true);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
        }
        /// <summary>
        /// 打开
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            // Display sends coquetryClose true, while Close and Redisplay use coquetryUIOpen.
            Singleton<EventManager>.Instance.DispatchEvent("coquetryClose", unitEvent.SetValue(true));

            // A missing key is written as 1 before being read, so the first opening sets both
            // sliders to 1.
            if (PlayerPrefs.HasKey("Music_Value")) { music.value = PlayerPrefs.GetFloat("Music_Value"); }
            else
            {
                PlayerPrefs.SetFloat("Music_Value", 1);
                music.value = PlayerPrefs.GetFloat("Music_Value");
            }
            if (PlayerPrefs.HasKey("Sound_Value")) { sound.value = PlayerPrefs.GetFloat("Sound_Value"); }
            else
            {
                PlayerPrefs.SetFloat("Sound_Value", 1);
                sound.value = PlayerPrefs.GetFloat("Sound_Value");
            }
        }
        public override void Hiding()
        {
            base.Hiding();
        }
        /// <summary>
        /// 重新打开
        /// </summary>
        public override void Redisplay()
        {
            base.Redisplay();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(true));
        }
    }
}
