/*
 * Plays the cat's work animation on demand and reports when it ends. Work stores the callback,
 * shows the unit and loops WORK. The "looksix2" frame event reveals the envelope object found in
 * Init, and a "jump2" event hides the cat and invokes the stored callback. Init must run before
 * Work, because it builds the armature.
 */
using DragonBones;
using UnityEngine;

namespace RoomUnit
{
    /// <summary>
    /// 橘猫打工
    /// </summary>
    public sealed class CatWork : UnitAction
    {
        /// <summary>
        /// 橘猫打工结束时触发的方法
        /// </summary>
        private CatHandler handler;
        [Header("打工信件预制")]
        public GameObject envelope;
        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            this.envelope = this.transform.parent.Find("信(Clone)").gameObject;
            armature = this.BuildDragonBone("CatWork", base.gameObject);
            this.armature.sortingOrder = 6;
            this.armature.armature.flipX = true;
            //注册打工橘猫骨骼动画帧事件
            this.armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);
            this.HideUnit();
        }
        /// <summary>
        /// 播放打工橘猫动画
        /// </summary>
        /// <param name="handler"></param>
        public void Work(CatHandler handler)
        {
            this.handler = handler;
            this.ShowUnit();
            this.PlayDBAnimation(CatAction.WORK, -1);
        }
        /// <summary>
        /// 检测打工状态橘猫骨骼动画
        /// </summary>
        /// <param name="type"></param>
        /// <param name="eventObject"></param>
        protected override void OnDBAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name)
            {
                case "looksix2":
                    // Because of this check, later loops of the work animation leave an envelope
                    // that is already active as it is.
                    if (!envelope.activeSelf)
                    {
                        envelope.SetActive(true);
                    }
                    break;
                case "jump2":
                    this.HideUnit();
                    this.handler?.Invoke();
                    break;
            }
        }

        public void PlayDBAnimation(string name, int playTime = 1)
        {
            base.armature.animation.Play(name, playTime);
        }

        public override void MouseDown()
        {
        }
        public override void MouseUp()
        {
        }
    }
}
