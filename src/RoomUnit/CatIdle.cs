/*
 * Drives the idle cat. It loops the sleep animation and plays a yawn after every fifth sleep
 * cycle. On a click it either hides itself in favour of the CatSleep object or plays one of three
 * short actions before returning to sleep. SwitchIdle brings the cat back after a 0.4 s delay with
 * a fade-in, which UnitUpdate advances by raising the alpha of the atlas material.
 */
using DragonBones;
using UnityEngine;
namespace RoomUnit
{
    /// <summary>
    /// 橘猫睡眠
    /// </summary>
    public sealed class CatIdle : UnitAction, IUnitAction
    {
        /// <summary>
        /// 橘猫静态动作
        /// </summary>
        private string[] catIdleAction = { CatAction.BOOM, CatAction.YAWN, CatAction.TORSIONHEAD };
        /// <summary>
        /// 橘猫睡眠材质
        /// </summary>
        public Material material;
        private bool isWork;
        private float offsetColor;
        private float sleepCount;
        private float sleepCountMax = 5f; 
        private GameObject catSleep;

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            this.catSleep = this.transform.parent.Find("CatSleep(Clone)").gameObject;
            armature = this.BuildDragonBone("Cat", base.gameObject);
            // The fade sets the color on this atlas material itself, so every renderer using the
            // material fades along with it.
            this.material = dragonBoneData.textureAtlas[0].material;
            this.armature.sortingOrder = 6;
            this.armature.armature.flipX = true;
            //注册橘猫IDLE动画事件
            this.armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);
            this.armature.animation.Play(CatAction.SLEEP, -1);
        }

        public void UnitUpdate()
        {
            if (isWork)
            {
                // Alpha rises by 0.1 per update, so the fade finishes after about ten updates and
                // is then pinned to exactly 1.
                offsetColor += 0.1f;
                this.material.color = new Color(1f, 1f, 1f, offsetColor);
                if (offsetColor >= 1f)
                {
                    this.material.color = new Color(1f, 1f, 1f, 1f);
                    isWork = false;
                }
            }
        }

        /// <summary>
        /// 用来延迟橘猫回到IDLE状态
        /// </summary>
        public void SwitchIdle()
        {
            Invoke("InvokeSwitchIdle", 0.4f);
        }

        /// <summary>
        /// 橘猫回到IDLE状态开始触发
        /// </summary>
        private void InvokeSwitchIdle()
        {
            //开始橘猫实例化动画
            isWork = true;
            //显示橘猫IDLE状态
            this.ShowUnit();
            Color colors = this.material.color;
            offsetColor = 0f;
            // Keeps the material's RGB values but starts alpha at 0 for the fade.
            this.material.color = new Color(colors.r, colors.g, colors.b, 0f);
        }
        /// <summary>
        /// 橘猫IDLE状态动画事件方法
        /// </summary>
        /// <param name="type"></param>
        /// <param name="eventObject"></param>
        protected override void OnDBAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name)
            {
                // The ending frames of the three short actions return the cat to the sleep loop.
                case "boom2":
                case "ha2":
                case "niu2":
                    this.armature.animation.Play(CatAction.SLEEP, -1);
                    break;
                case "sleepy2":
                    // sleepCount grows in whole steps, so the float comparison with 5 is exact.
                    // The yawn then plays once, and its "ha2" event returns the cat to sleep.
                    sleepCount++;
                    if (sleepCount == sleepCountMax)
                    {
                        this.armature.animation.Play(CatAction.YAWN, 1);
                        sleepCount = 0f;
                    }
                    break;
            }
        }

        /// <summary>
        /// 内部排序设置
        /// </summary>
        /// <param name="name"></param>
        /// <param name="playTime"></param>
        public void PlayDBAnimation(string name, int playTime = 1)
        {
            base.armature.animation.Play(name, playTime);
        }
        public void HideCatSleep()
        {
            this.catSleep.SetActive(false);
        }

        public override void MouseDown()
        {
            base.MouseDown();
        }
        public override void MouseUp()
        {
            //检测橘猫是否触发进洞，触发概率为30%
            var f = Random.value;
            // Random.value lies between 0 and 1, so about 30% of clicks send the cat into the
            // hole: the unit hides and CatSleep shows.
            if (f > 0.7f)
            {
                this.HideUnit();
                this.catSleep.SetActive(true);
                return;
            }
            // A click after the cat has hidden brings it back before an action plays.
            if (this.catSleep.activeSelf)
            {
                this.HideCatSleep();
                this.ShowUnit();
            }
            //静态橘猫IDLE动作随机播放
            this.PlayDBAnimation(this.catIdleAction[Random.Range(0, 3)], 1);
        }
    }
}
