/*
 * Drives the achievements popup. Display marks each achievement row as claimable or claimed from
 * AchievementHelper.AchievementInfos, and OnAccomp handles a row's claim button. A claim sends the
 * coin reward, plays that row's DragonBones armature, records and saves the claim, and raises
 * AchievementUnit. The row arrays (buttonImages, gameObjects, texts, buttonTexts, childTransform,
 * unityArmatureComponents) share one index per achievement, and _achievementMap supplies that
 * index from the achievement name. _currentClickObj is set by a claim and cleared when the
 * armature's animation completes, which blocks a second claim in the meantime.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;
using DragonBones;
using RoomUnit;
using System.Collections;
using System.Collections.Generic;
namespace DemoProject
{
    public class AccomplishmentPanel : BaseUIForm
    {
        public Sprite[] sprite;
        public Image[] buttonImages;
        public GameObject[] gameObjects;
        public Text[] texts;
        public Text[] buttonTexts;
        public Animator anim_Close;
        public UnityArmatureComponent[] unityArmatureComponents;
        public GameObject coin;
        public Transform parentTransform;
        public Transform[] childTransform;
        /// <summary>
        /// Pool of coin effects reused by CreateCoin; in this code entries are only added.
        /// </summary>
        private List<UIAwardCoin> coins = new List<UIAwardCoin>(); 
        /// <summary>
        /// Maps an achievement name to its zero-based row index; built on the first Display.
        /// </summary>
        private Dictionary<string, int> _achievementMap;
        /// <summary>
        /// Row being claimed: non-null from a claim until its armature's COMPLETE event, and
        /// OnAccomp returns early while it is set.
        /// </summary>
        private Transform _currentClickObj;
        /// <summary>
        /// Default prompt for a claimable row; row 1 gets its own 100-coin text in OnButtonSprites.
        /// </summary>
        private string _presentation = "领取可获得50金币";
        /// <summary>
        /// Opaque white, applied to the row text of both claimable and claimed rows.
        /// </summary>
        private Color _color = new Color(1, 1, 1, 1);
        private void Awake()
        {
            //设置UI窗体的类型
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            //设置UI窗体的显示类型
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            //设置UI窗体的透明度类型
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
            // On COMPLETE each armature hides itself and moves the claimed row to the first
            // sibling position. It then clears _currentClickObj so the next claim can start. The
            // listener reads the field only when the animation ends, so OnAccomp must set it
            // before then.
            foreach(UnityArmatureComponent armature in unityArmatureComponents)
            {
                armature.AddDBEventListener(EventObject.COMPLETE, delegate (string type, EventObject eventObject)
                {
                    armature.gameObject.SetActive(false);
                    _currentClickObj.SetSiblingIndex(0);
                    _currentClickObj = null;
                });
            }
        }
        private void Start()
        {
            // On iPhone X the panel is made 80 units shorter than its anchors span and is shifted
            // down 40.
            if (StartProject.iPhoneX == true)
            {
                RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
                rectTransform = this.gameObject.transform as RectTransform;
                rectTransform.sizeDelta = new Vector2(0.0f, -80.0f);
                rectTransform.anchoredPosition = new Vector2(0.0f, -40.0f);
            }
        }
        private void InitAchievementMap()
        {
            // The indices follow the order of the row arrays and must cover every name in
            // AchievementInfos, because Display and OnAccomp index this map directly and a missing
            // key throws KeyNotFoundException. Add throws on a duplicate name, so this runs once,
            // behind the null check in Display.
            _achievementMap.Add("撸猫大师", 0);
            _achievementMap.Add("黄金手指", 1);
            _achievementMap.Add("你是职业邮差！", 2);
            _achievementMap.Add("令制作组感动！", 3);
            _achievementMap.Add("谢谢你！忠实玩家！", 4);
            _achievementMap.Add("婚姻不止恋爱的酸臭2", 5);
            _achievementMap.Add("刺往往长在自己拔不掉的位置2", 6);
            _achievementMap.Add("偷窃更需要好运气", 7);
            _achievementMap.Add("黑天鹅之死", 8);
        }
        /// <summary>
        /// Shows row value as claimable: first sprite, visible row object and reward prompt. Index
        /// 1 is the row whose claim pays 100 coins in OnAccomp (button Value 2).
        /// </summary>
        private void OnButtonSprites(int value)
        {
            buttonImages[value].sprite = sprite[0];
            gameObjects[value].SetActive(true);
            texts[value].color = _color;
            if (value == 1)
            {
                texts[value].text = "领取可获得100金币";
            }
            else
                texts[value].text = _presentation;
        }
        /// <summary>
        /// Shows row value as claimed, with the second sprite and claimed texts. With isInit the
        /// row moves to sibling index 0 at once; a live claim leaves that move to the armature
        /// COMPLETE listener, so it happens after the animation.
        /// </summary>
        private void OnAchieve(int value,bool isInit=false)
        {
            buttonImages[value].sprite = sprite[1];
            gameObjects[value].SetActive(true);
            texts[value].text = "已获得";
            buttonTexts[value].text = "已领取";
            texts[value].color = _color;
            if (isInit == true)
            {
                childTransform[value].SetSiblingIndex(0);
            }
        }
        /// <summary>
        /// Value is one-based and the row index is Value - 1. For Value 2 it finds the Achieve
        /// entry mapped to index 1, sends 100, plays armature 1 and sets childTransform[1] as
        /// current. For Value 0, or a row with no earned entry, it ends after the click sound and
        /// changes nothing.
        /// </summary>
        public void OnAccomp(int Value)
        {
            if (_currentClickObj != null)
            {
                return;
            }
            int i = -1;
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            AchievementInfo info = null;
            foreach (var item in AchievementHelper.AchievementInfos)
            {
                // Only an earned but unclaimed achievement (Achieve) can be claimed. Claimed ones
                // (Accomplish) fall through and do nothing.
                if (item.achievementStage == AchievementStage.Achieve && _achievementMap[item.name] == Value - 1) { info = item; break; }
            }
            if (info == null)
            {
                return;
            }
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("每日分享金币");
            // The amount goes as a string. Only Value 2 pays 100 and every other row pays 50,
            // which matches the prompts set by OnButtonSprites.
            if (Value == 2)
            {
                SendMessage("AccomplishmentMoney", "ACCOMPLISHMENT_MONEY", "100");
            }
            else
                SendMessage("AccomplishmentMoney", "ACCOMPLISHMENT_MONEY", "50");

            // Plays the claim animation once; its COMPLETE event finishes the claim in the Awake
            // listener.
            unityArmatureComponents[Value - 1].gameObject.SetActive(true);
            unityArmatureComponents[Value - 1].animation.Play("领取", 1);

            i = Value;
            // The stage is set to Accomplish before saving so that the saved data records the claim.
            info.achievementStage = AchievementStage.Accomplish;
            // Listeners of AchievementUnit receive the one-based button Value, not the row index.
            if (i > 0)
            {
                GameData.OnSavaAchievementData();
                //玩家点击获得成就
                Singleton<EventManager>.Instance.DispatchEvent(
                    "AchievementUnit",
                    new UnitEventClass<int>().SetValue(i)
                    );
            }
            // Set before OnAchieve so repeat clicks are blocked until the animation completes.
            // isInit stays false, so the row does not move yet.
            _currentClickObj = childTransform[Value-1];
            OnAchieve(Value - 1);
        }
        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(true));
            // Restarts anim_Close from its first frame each time the panel is shown.
            this.anim_Close.Play("anim_Close", 0, 0.0f);
            if (this._achievementMap == null)
            {
                this._achievementMap = new Dictionary<string, int>();
                InitAchievementMap();
            }
            // Entries in any stage other than Achieve or Accomplish leave their row as it was laid
            // out in the scene.
            if (AchievementHelper.AchievementInfos.Count > 0)
            {
                AchievementHelper.AchievementInfos.ForEach(info =>
                {
                    if (info.achievementStage == AchievementStage.Achieve)
                        this.OnButtonSprites(_achievementMap[info.name]);
                    else if (info.achievementStage == AchievementStage.Accomplish)
                    {
                        OnAchieve(_achievementMap[info.name],true);
                    }
                });
            }
        }
        /// <summary>
        /// Coroutine that spends objs[0] coins (an int) toward objs[1] (a Transform), 0.5 s apart.
        /// It reuses inactive pooled coins first, then instantiates new ones under target and adds
        /// them to the pool. For example, asking for 3 with one inactive coin reuses that one and
        /// creates two, ending about 1.5 s after the start.
        /// </summary>
        IEnumerator CreateCoin(params object[] objs)
        {
            int coinCount = (int)objs[0];
            Transform target = objs[1] as Transform;
            for (int i = 0; i < coins.Count; i++)
            {
                if (coinCount > 0 && coins[i].IsActive == false)
                {
                    coins[i].SetCoin(target);
                    coinCount--;
                    yield return new WaitForSeconds(0.5f);
                }
            }
            while (coinCount > 0)
            {
                UIAwardCoin award = null;
                award = Instantiate(this.coin, target).GetComponent<UIAwardCoin>();
                award.SetPos(target);
                this.coins.Add(award);
                coinCount--;
                yield return new WaitForSeconds(0.5f);
            }
        }
        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }
        /// <summary>
        /// Raises coquetryUIOpen with false, the counterpart of the true sent in Display.
        /// </summary>
        public void Close()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            CloseUIForm();
            Singleton<EventManager>.Instance.DispatchEvent("coquetryUIOpen", unitEvent.SetValue(false));
        }
    }
}
