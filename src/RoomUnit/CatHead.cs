/*
 * Draws the cat head that goes with petting and keeps its playback speed in the current animation
 * state. It starts hidden at a time scale of 0.3; CatCoquetry shows it, switches expressions
 * through PlayAnimation and calls AccelerateAnimation on quick clicks.
 */
using DragonBones;
using UnityEngine;

namespace RoomUnit
{
    /// <summary>
    /// 橘猫猫头
    /// </summary>
    public class CatHead : UnitDragonBones, IUnitHandler
    {
        /// <summary>
        /// 控制播放速率
        /// </summary>
        private DragonBones.AnimationState animationState;
        public bool IsShown { get { return gameObject.activeSelf; } }
        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            this.armature = BuildDragonBone("CatHead", base.gameObject);
            this.armature.sortingOrder = 12;
            armature.animation.timeScale = 0.3f;
            gameObject.SetActive(false);
        }
        /// <summary>
        /// Adds one minus the click gap to the time scale while it is below 5. For example, 4.8
        /// plus a 0.1 s gap gives 5.7, after which further calls do nothing. Before any
        /// PlayAnimation call there is no state, so the call has no effect.
        /// </summary>
        public void AccelerateAnimation(float time)
        {
            if(animationState != null)
            {
                if (animationState.timeScale < 5f)
                {
                    animationState.timeScale += (1f - time);
                }
            }
        }

        /// <summary>
        /// Carries the previous state's time scale over to the new animation, so changing
        /// expression keeps the speed built up so far; the first play uses 0.3.
        /// </summary>
        public void PlayAnimation(string name,int playTime = 1)
        {
            var timeScale = 0.3f;
            if(animationState != null)
            {
                timeScale = animationState.timeScale;
            }
            animationState = base.armature.animation.Play(name, playTime);
            animationState.timeScale = timeScale;
        }

        public void ShowUnit()
        {
            base.gameObject.SetActive(true);
        }

        public void HideUnit()
        {
            base.gameObject.SetActive(false);
        }
    }
}
