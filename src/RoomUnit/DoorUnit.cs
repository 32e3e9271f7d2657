/*
 * Handles the door. Clicks show a hint or signal going out, and door animation frame events track
 * whether the character is outside. After a click, isClickDoor blocks further clicks until
 * UnitUpdate has counted timerCount seconds. isGoHome is flipped by each "open1" event and set by
 * GameStartRoleToOut; while it is set, a click sends the double-reply message and dispatches
 * "open" instead of showing a hint. Each "close2" event after the first dispatches "DoorUnit" and
 * plays the door-closing sound.
 */
using UnityEngine;
using DragonBones;

namespace RoomUnit
{
    /// <summary>
    /// 门骨骼动画
    /// </summary>
    public sealed class DoorUnit : UnitDragonBones, IUnitAction
    {
        private bool isGoHome;
        private bool isFirstOpenDoor;
        private bool isClickDoor;
        private float timer;
        /// <summary>
        /// 计时器 
        /// </summary>
        private float timerCount = 3f;

        private UnitEventClass<bool> unitEvent;

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            this.armature = this.BuildDragonBone("Door", base.gameObject);
            this.armature.sortingOrder = 5;
            this.armature.armature.flipX = true;
            //开启开门动画
            this.armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);
            this.PlayAnimation(OtherAction.DOORCLOSE);

            unitEvent = new UnitEventClass<bool>();
            unitEvent.SetValue(true);

            // Overrides the 3 s field default, so clicks are blocked for 4 s.
            timerCount = 4f;
        }
        public void UnitUpdate()
        {
            if (!isClickDoor)
            {
                return;
            }
            timer += Time.deltaTime;
            if (timer > timerCount)
            {
                timer = 0f;
                isClickDoor = false;
            }
        }
        /// <summary>
        /// 播放门骨骼动画
        /// </summary>
        /// <param name="name"></param>
        /// <param name="playTime"></param>
        public void PlayAnimation(string name, int playTime = 1)
        {
            base.armature.animation.Play(name, playTime);
        }
        public override void MouseUp()
        {
            if (this.isClickDoor)
            {
                return;
            }
            this.isClickDoor = true;
            if (isGoHome)
            {
                Singleton<UnitUIManager>.Instance.SendMessage("doubleReply", "DOUBLE_REPLY_BOOL", "1");
                Singleton<EventManager>.Instance.DispatchEvent("open", unitEvent.SetValue(true));
                return;
            }

            // A hint to go out is offered only when stored power is below half its maximum; for
            // example, a max of 100 and power of 40 gives 50 > 40. When neither key exists, both
            // read as 0 and the rest hint shows.
            if(PlayerPrefs.GetFloat("PhysicalPowerMax") / 2f > PlayerPrefs.GetFloat("PhysicalPower"))
            {
                Singleton<UnitUIManager>.Instance.ShowUIForms("HintWindow");
                Singleton<UnitUIManager>.Instance.SendMessage("hint", "HINT", "是否要出门（双倍回复体力）?");
            }
            else
            {
                Singleton<UnitUIManager>.Instance.ShowUIForms("HintWindow");
                Singleton<UnitUIManager>.Instance.SendMessage("hint", "HINT", "您现在体力充沛，\n晚点再出门玩吧！");
            }
        }

        /// <summary>
        /// Sets the outside state directly, without playing an animation.
        /// </summary>
        public void GameStartRoleToOut()
        {
            this.isGoHome = true;
            Singleton<EventManager>.Instance.DispatchEvent("DoorUnit", null);
        }

        protected override void OnDBAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name)
            {
                //开关门修改状态
                case "open1":
                    isGoHome = !isGoHome;
                    break;
                case "open2":
                    // Cross-fades into the close animation over one second and plays it once.
                    armature.animation.FadeIn(OtherAction.DOORCLOSE, 1f, 1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
                    break;
                case "close2":
                    if(!isFirstOpenDoor)
                    {
                        isFirstOpenDoor = true;
                    }
                    else
                    {
                        Singleton<EventManager>.Instance.DispatchEvent("DoorUnit", null);
                        //关门声音
                        UnitySingleton<AudioManager>.Instance.PlayEffectAudio("关门");
                    }
                    break;
            }
        }
    }
}
