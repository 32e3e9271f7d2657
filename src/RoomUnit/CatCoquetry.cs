/*
 * Runs the cat-petting interaction. A DragonBones armature loops the coquetry animation. Each
 * click (MouseUp) raises a click count that speeds up the sibling CatHead, changes its expression,
 * shows a soul effect, grants two achievements and displays a pooled combo number. Init must run
 * first, since it finds the head, combo nodes and soul by their clone names. The first click
 * switches to three loops, shows the head and dispatches "UITouchOff". Each "qiufuck2" frame event
 * counts one finished loop; reaching maxLoop resets the session state and invokes the stored
 * CatHandler, and OpenUIStopAnimation does the same reset at once when a UI panel opens.
 */
using DragonBones;
using UnityEngine;

namespace RoomUnit
{
    /// <summary>
    /// 橘猫撸猫动作
    /// </summary>
    public sealed class CatCoquetry : UnitAction
    {
        [Header("橘猫猫头")] public CatHead catHead;
        [Header("小灵魂游戏物体")] public GameObject soul;
        private UnityArmatureComponent soulArmature;
        /// <summary>
        /// 点击计数 
        /// </summary>
        private int clickCount;
        [Header("撸猫连击管理器节点")] public UnityEngine.Transform comboNode;
        /// <summary>
        /// 连击数克隆点
        /// </summary>
        [Header("连击数克隆点")] public GameObject comboNumber;
        [Header("combo游戏物体")] public Animator comboFont;
        [Header("combo序列帧")] public Sprite[] numbers;

        /// <summary>
        /// Holds the Time.time of the previous click. A gap under one second speeds up the head;
        /// for example, clicks 0.25 s apart add 0.75 to its time scale.
        /// </summary>
        private float lastClickTime; //用来判断玩家点击时间间隔，用来加速猫头动画
        private int lastNumber;
        private int remainder;
        private int tens;
        /// <summary>
        /// 第一次点击，开始猫头动画
        /// </summary>
        private bool isFirstClick;
        /// <summary>
        /// 橘猫撸猫播放结束会调函数
        /// </summary>
        private CatHandler catHandler;
        /// <summary>
        /// Counts the "qiufuck2" frame events since the animation started or since the first click,
        /// and is compared with maxLoop to end the session.
        /// </summary>
        private int loopCount;
        /// <summary>
        /// 判断是否点击橘猫达成了撸猫大师成就
        /// </summary>
        private bool _isCatMaster;
        /// <summary>
        /// 判断是否点击橘猫达成了黄金手指成就
        /// </summary>
        private bool _isGoldFinger;
        /// <summary>
        /// PlayAnimation passes this as the play count; the first click raises it to 3 so that
        /// petting extends the loop.
        /// </summary>
        private int maxLoop = 2;
        /// <summary>
        /// 此集合记录产生过的连击数，做对象池使用
        /// </summary>
        private System.Collections.Generic.List<Combo> combos = new System.Collections.Generic.List<Combo>();
        /// <summary>
        /// SetValue(true) is applied to this just before it is sent with "UITouchOff" on the first
        /// click.
        /// </summary>
        private UnitEventClass<bool> unitEvent = new UnitEventClass<bool>();//会通知UI将Builder节点是否可以有触发，针对月门，青苔，收音机，书架，相框，电脑，背包
        public bool IsPlay { get; private set; }
        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            this.armature = this.BuildDragonBone("CatCoquetry", base.gameObject);
            this.armature.sortingOrder = 12;
            this.armature.armature.flipX = true;
            // Frame events from the body armature drive the loop counting in OnDBAnimationEvent.
            this.armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);

            UnityEngine.Transform parent = base.transform.parent;
            // The siblings are found by clone name under the same parent; if one is absent, Find
            // returns null and the GetComponent call throws.
            this.catHead = parent.Find("CatHead(Clone)").GetComponent<CatHead>();
            comboNode = parent.Find("ComboNode(Clone)");
            comboFont = parent.Find("combo(Clone)").GetComponent<Animator>();

            // GameObject.Find only returns active objects, so the soul must be looked up before it
            // is deactivated below.
            soul = GameObject.Find("feelWell(Clone)");
            soulArmature = soul.GetComponent<UnityArmatureComponent>();
            soulArmature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBSouleAnimationEvent);
            soul.SetActive(false);

            HideUnit();

            // Flags achievements that are already saved, so that clicks 50 and 60 do not award
            // them again.
            AchievementHelper.AchievementInfos.ForEach((AchievementInfo info) =>
            {
                if (info.name.Equals("撸猫大师"))
                {
                    _isCatMaster = true;
                }
                else if (info.name.Equals("黄金手指"))
                {
                    _isGoldFinger = true;
                }
            });
        }
        /// <summary>
        /// 重置橘猫撸猫动画
        /// </summary>
        public void ResetAniamtion()
        {
            base.armature.animation.Reset();
        }
        /// <summary>
        /// 播放橘猫撸猫动画
        /// </summary>
        /// <param name="name"></param>
        /// <param name="playTime"></param>
        public void PlayDBAnimation(string name, int playTime = 1)
        {
            base.armature.animation.Play(name, playTime);
            IsPlay = true;
        }

        /// <summary>
        /// Plays the named animation maxLoop times and keeps the handler, which runs once the loops
        /// finish or a UI panel interrupts them.
        /// </summary>
        public void PlayAnimation(string name, CatHandler handler)
        {
            this.PlayDBAnimation(name, maxLoop);
            this.catHandler = handler;
        }
        /// <summary>
        /// 当玩家打开行李箱，音乐，书架UI时，橘猫撸猫动作结束
        /// </summary>
        public void OpenUIStopAnimation()
        {
            // Performs the same reset as the loop-end path in OnDBAnimationEvent, but hides the
            // combo display immediately and schedules neither TouchEnable nor the role check.
            base.armature.animation.Reset();
            this.catHead.HideUnit();
            this.catHandler?.Invoke();
            loopCount = 0;
            clickCount = 0;
            isFirstClick = false;
            this.comboNode.gameObject.SetActive(false);
            this.comboFont.gameObject.SetActive(false);
            IsPlay = false;
        }
        /// <summary>
        /// 小灵魂游戏物体内部动画的帧事件总称方法
        /// </summary>
        /// <param name="type"></param>
        /// <param name="eventObject"></param>
        private void OnDBSouleAnimationEvent(string type, EventObject eventObject)
        {
            // Hides the soul effect when its "well" frame event fires, so each showing started at
            // click 45 ends on its own.
            if (eventObject.name == "well")
            {
                soul.SetActive(false);
            }
        }

        /// <summary>
        /// 虚方法内部动画的帧事件总称方法
        /// </summary>
        /// <param name="type"></param>
        /// <param name="eventObject"></param>
        protected override void OnDBAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name)
            {
                case "qiufuck1":
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("求撸（猫声）");
                    break;
                case "qiufuck2":
                    //检测到橘猫撸猫动作播放结束，[当播放完三次渴望动作后]，会触发橘猫小眼睛闪亮动作
                    loopCount++;
                    // For example, with maxLoop at 3 after a first click, the third "qiufuck2"
                    // event ends the session; loopCount returns to 0 so the next session counts
                    // afresh.
                    if (loopCount == maxLoop)
                    {
                        this.armature.animation.Reset();
                        this.catHead.HideUnit();
                        this.catHandler?.Invoke();
                        loopCount = 0;
                        clickCount = 0;
                        isFirstClick = false;

                        // Combo hiding, the delayed TouchEnable, the role check and clearing
                        // IsPlay all happen inside the callback given to UseQueue, so IsPlay stays
                        // true until that callback runs.
                        manager.GetUnitComponents<AchievementUnit>().UseQueue(() =>
                        {
                            this.comboNode.gameObject.SetActive(false);
                            this.comboFont.gameObject.SetActive(false);
                            // Invoke looks the method up by its name, so renaming TouchEnable
                            // would silently stop this 0.8 s call.
                            Invoke("TouchEnable", 0.8f);
                            manager.GameManager.ActionManager.roleUnit.CheckIsTouchCat();
                            IsPlay = false;
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// 延迟后使橘猫可被点击
        /// </summary>
        private void TouchEnable()
        {
            manager.GameManager.CatTouchEnable(false);
        }

        /// <summary>
        /// Petting reacts only when the click is released.
        /// </summary>
        public override void MouseDown()
        {
        }
        public override void MouseUp()
        {
            if (!isFirstClick)
            {
                //第一次点击橘猫
                this.maxLoop = 3;
                this.loopCount = 0;

                // Restarts the coquetry state from its current playback time with the new play
                // count, so the body does not jump back to its first frame.
                var currentTime = this.armature.animation.GetState(CatAction.COQUETRY).currentTime;
                this.armature.animation.GotoAndPlayByTime(CatAction.COQUETRY, currentTime, this.maxLoop);
                this.catHead.PlayAnimation(CatAction.CATHEAD1, -1);
                this.catHead.ShowUnit();
                lastClickTime = Time.time;
                // This CatTouchEnable(true) call is paired with the delayed CatTouchEnable(false)
                // in TouchEnable after the session ends.
                manager.GameManager.CatTouchEnable(true);
                isFirstClick = true;
                manager.GameManager.ActionManager.roleUnit.TouchCat();
                Singleton<EventManager>.Instance.DispatchEvent("UITouchOff", unitEvent.SetValue(true));
            }
            else
            {
                // Later clicks that come less than one second apart push the head animation
                // faster; slower clicks only refresh the timestamp.
                if (Time.time - lastClickTime < 1f)
                {
                    this.catHead.AccelerateAnimation(Time.time - lastClickTime);
                }
                lastClickTime = Time.time;
            }

            Singleton<EventManager>.Instance.DispatchEvent("addPhysicalPower", null);
            manager.GameManager.ActionManager.roleUnit.TouchCatLoop();
            // clickCount rises by exactly one per click and is reset only when a session ends, so
            // each threshold below fires at most once per session.
            clickCount++;
            switch (clickCount)
            {
                case 15:
                    this.catHead.PlayAnimation(CatAction.CATHEAD2, -1);
                    break;
                case 40:
                    this.catHead.PlayAnimation(CatAction.CATHEAD3, -1);
                    break;
                case 45:
                    // Shows the soul effect; OnDBSouleAnimationEvent hides it again on its "well"
                    // event.
                    this.soul.SetActive(true);
                    this.soulArmature.animation.Play("xiuxian", 1);
                    break;
                case 50:
                    //解锁成就 - 撸猫大师
                    if (!_isCatMaster)
                    {
                        AchievementHelper.Add("撸猫大师", AchievementStage.Achieve);
                        manager.GetUnitComponents<AchievementUnit>().AddQueue("撸猫大师");
                        GameData.OnSavaAchievementData();
                        _isCatMaster = true;
                    }
                    break;
                case 60:
                    //解锁成就 - 黄金手指
                    if (!_isGoldFinger)
                    {
                        manager.GetUnitComponents<AchievementUnit>().AddQueue("黄金手指");
                        AchievementHelper.Add("黄金手指", AchievementStage.Achieve);
                        GameData.OnSavaAchievementData();
                        _isGoldFinger = true;
                    }
                    break;
            }

            // The combo display starts at the second click; the first click only starts the
            // session.
            if (clickCount > 1)
            {
                if (!this.comboNode.gameObject.activeSelf)
                {
                    this.comboNode.gameObject.SetActive(true);
                }
                if (!this.comboFont.gameObject.activeSelf)
                {
                    this.comboFont.gameObject.SetActive(true);
                }
                ComboShowNode();
            }
        }
        /// <summary>
        /// 配置连击数节点
        /// </summary>
        private void ComboShowNode()
        {
            // GetCombo runs before the range check. So even above 99 a pooled entry is taken, and
            // a new one is created and started if none is free, though no digits are set for it.
            var combo = GetCombo();
            if (clickCount > 99)
            {
                comboFont.Play("ComboFont", 0, 0f);
                return;
            }
            // Single digits index the sprite array directly; for example, click 7 shows
            // numbers[7]. This means numbers must hold the sprites for digits 0 to 9 in order.
            if (clickCount < 10)
            {
                if (clickCount > 1)
                {
                    combo.ReStart(numbers[clickCount]);
                }
            }
            else
            {
                // Two-digit counts are split into ones and tens. For 37, remainder is 7 and tens
                // is 3, so ReStart gets numbers[7] for the first renderer and numbers[3] for the
                // second; 40 gives numbers[0] and numbers[4].
                remainder = clickCount % 10;
                if (remainder == 0)
                {
                    //获取到了整十的数
                    combo.ReStart(numbers[0], numbers[clickCount / 10]);
                }
                else if (remainder > 0)
                {
                    //除了余数剩余的数
                    tens = (clickCount - remainder) / 10;
                    combo.ReStart(numbers[remainder], numbers[tens]);
                }
            }
            // Restarts the combo caption animation from time 0 on every click that is displayed.
            comboFont.Play("ComboFont", 0, 0f);
        }
        /// <summary>
        /// Searches linearly for an idle combo. A new instance is parented under comboNode, started
        /// by Init (which marks it as playing) and added to the pool.
        /// </summary>
        private Combo GetCombo()
        {
            if (combos.Count > 0)
            {
                foreach (var item in combos)
                {
                    if (!item.isPlay)
                    {
                        return item;
                    }
                }
            }
            //用来完善对象池的
            var combo = CreateCombo();
            combo.Init();
            combos.Add(combo);
            return combo;
        }

        private Combo CreateCombo()
        {
            var gameObj = GameObject.Instantiate(comboNumber, comboNode);
            return gameObj.GetComponent<Combo>();
        }
    }
}
