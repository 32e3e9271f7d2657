/*
 * Popup that lists eight collectibles and lets owned ones be put into or taken out of the cabinet.
 * An item counts as owned when PlayerPrefs holds "1" under its name. It counts as placed when
 * GameData.CollectionData.collectionPropName at the same index equals its name. OnProp sends a
 * COLLECTION event to change placement. Display and Close send "openPanel" and "coquetryUIOpen" so
 * other code knows a panel is open.
 */
using BRARILIO;
using RoomUnit;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 藏品陈列：商店第一栏的八件物品，已拥有的可以放进或取出柜子
    /// </summary>
    public class OtherShowcasePanel : BaseUIForm
    {
        //物品状态文本（与商店第一栏同序）
        public Text[] stateTexts;
        //提示
        public Text hintText;

        /// <summary>
        /// The order must match stateTexts and collectionPropName, and the names double as
        /// PlayerPrefs keys.
        /// </summary>
        private string[] _propName = new string[] { "小爸王", "龙珠", "磁带周杰伦", "擎天柱", "PS", "精灵球", "磁带迈克杰克逊", "招财猫" };

        private void Awake()
        {
            // These are set in Awake so UIManager can read them when it loads the form.
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }

        /// <summary>
        /// 放进或取出物品（index 从 0 开始，柜子节点为 index + 1）
        /// </summary>
        public void OnProp(int index)
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            // An item the player does not own only shows a hint; no event is sent.
            if (PlayerPrefs.GetString(_propName[index]) != "1")
            {
                hintText.text = "还没有" + _propName[index] + "，去商城看看吧！";
                return;
            }
            // A placed item is removed by sending a null sprite name; an unplaced item is put in
            // by sending its name. For example, index 2 targets cabinet node 3.
            bool isShow = GameData.CollectionData.collectionPropName[index] == _propName[index];
            Singleton<EventManager>.Instance.DispatchEvent(RoomObjectType.COLLECTION, new CollectionProp()
            {
                spriteName = isShow ? null : _propName[index],
                nodeIndex = index + 1
            });
            hintText.text = string.Empty;
            Refresh();
        }

        private void Refresh()
        {
            for (int i = 0; i < _propName.Length; i++)
            {
                if (PlayerPrefs.GetString(_propName[i]) != "1")
                {
                    stateTexts[i].text = _propName[i] + "：未拥有";
                }
                else if (GameData.CollectionData.collectionPropName[i] == _propName[i])
                {
                    stateTexts[i].text = _propName[i] + "：已摆放";
                }
                else
                {
                    stateTexts[i].text = _propName[i] + "：未摆放";
                }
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
            // While open, rooms ignore clicks; Close reverses this after closing.
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(true));
            hintText.text = string.Empty;
            Refresh();
        }
    }
}
