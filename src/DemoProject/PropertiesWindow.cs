/*
 * Popup that shows stamina and food counts and uses food to restore stamina. It cannot read
 * stamina directly. Refresh sends "PropertiesWindowPhysicalPower", and the reply on
 * "PropertiesWindowPhysicalPower2" fills in the current and maximum values. Food counts are
 * strings in PlayerPrefs keyed by food name. Using food decrements the count and sends the food's
 * power on "PhysicalPower".
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 属性窗口：体力与商店里买的食物，使用食物恢复体力
    /// </summary>
    public class PropertiesWindow : BaseUIForm
    {
        //体力文本
        public Text physicalPowerText;
        //食物数量文本（与商店第二栏同序）
        public Text[] foodTexts;

        //商店第二栏的食物及其体力
        private string[] _foodName = new string[] { "嗨乐", "刘师傅泡面", "土县小吃", "抗饿天使牌至尊饼干" };
        /// <summary>
        /// The power values are kept as strings and sent unchanged in the message.
        /// </summary>
        private string[] _foodPower = new string[] { "10", "20", "30", "40" };

        private float _physicalPower;
        private float _physicalPowerMax;

        private void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;

            // FixedForm 回复 "当前_最大"
            ReceiveMessage("PropertiesWindowPhysicalPower2", p =>
            {
                string[] value = (p.Values as string).Split('_');
                _physicalPower = float.Parse(value[0]);
                _physicalPowerMax = float.Parse(value[1]);
                physicalPowerText.text = value[0] + "/" + value[1];
            });
        }

        /// <summary>
        /// 使用食物（index 从 0 开始）
        /// </summary>
        public void UseFood(int index)
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // A food with no saved count reads as 0 and leads to the hint window.
            int count = int.Parse(PlayerPrefs.GetString(_foodName[index], "0"));
            if (count <= 0)
            {
                OpenUIForm("HintWindow");
                SendMessage("hint", "HINT", "道具不足,是否前往商城。");
                return;
            }
            // This uses the values from the last reply. Until a reply arrives, both are 0, so
            // every use stops here.
            if (_physicalPower >= _physicalPowerMax)
            {
                OpenUIForm("HintWindow");
                SendMessage("hint", "HINT", "体力已经达到上限。");
                return;
            }
            // For example, index 1 with a count of 3 stores "2" and sends power "20".
            PlayerPrefs.SetString(_foodName[index], (count - 1).ToString());
            SendMessage("PhysicalPower", "tili", new string[] { "tili", _foodPower[index] });
            Refresh();
        }

        /// <summary>
        /// 刷新体力与食物数量
        /// </summary>
        private void Refresh()
        {
            // The stamina text updates only when the reply message comes back.
            SendMessage("PropertiesWindowPhysicalPower", "PROPERTIESWINDOWPHYSICALPOWER", null);
            for (int i = 0; i < _foodName.Length; i++)
            {
                foodTexts[i].text = _foodName[i] + " X" + PlayerPrefs.GetString(_foodName[i], "0");
            }
        }

        public void Close()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            CloseUIForm();
            DispatchEvent(true);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
        }

        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(true));
            Refresh();
        }
    }
}
