/*
 * A pop-up that, while shown, sends DispatchEvent(false) and coquetryUIOpen true. Close plays the
 * click sound and sends coquetryUIOpen false. Hiding sends DispatchEvent(true).
 */
using BRARILIO;
using UnityEngine;
using RoomUnit;

namespace DemoProject {
    public class ScenarioPanel : BaseUIForm
    {
        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        /// <summary>
        /// 关闭界面
        /// </summary>
        public void Close()
        {
            CloseUIForm();
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
        }
        /// <summary>
        /// 界面打开
        /// </summary>
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(true));
        }
        /// <summary>
        /// DispatchEvent(true) is sent here rather than in Close, matching the false sent by
        /// Display.
        /// </summary>
        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
    }
}
