/*
 * Shows the fortune cat once it is unlocked, and after a 30-minute wait loops its CATFORTUNE
 * animation; clicking it then spawns one to five coins and restarts the wait. lastTime holds the
 * start of the wait in DateTime ticks. GameTimer.Timer turns it into the elapsed value, which both
 * UnitUpdate and Unity's Update check every frame. isSkr keeps the animation from being restarted
 * each frame and gates MouseUp. The armature is built lazily in ShowUnit, so the timing checks are
 * skipped until the unit has been shown.
 */
using DragonBones;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace RoomUnit
{
    /// <summary>
    /// 橘猫财福
    /// </summary>
    public class CatFortune : UnitDragonBones, IUnitHandler, IUnitAction
    {
        /// <summary>
        /// 进入游戏时游戏时间
        /// </summary>
        private long lastTime;
        /// <summary>
        /// True while the fortune animation loops and a coin reward is waiting to be collected.
        /// </summary>
        private bool isSkr;
        [Header("财福钱币预制体")] public GameObject coin;
        private List<AwardCoin> coinList = new List<AwardCoin>();
        private TimeSpan timeSpan;
        private PlayerData playerData;
        public bool IsShown { get { return this.gameObject.activeSelf; } }
        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            playerData = GameData.Data;
            if (playerData.isCatFortune)
            {
                ShowUnit();
            }

            lastTime = DateTime.Now.Ticks;
        }
        public void UnitUpdate()
        {
            if (!isSkr && armature != null)
            {
                var timeDifference = GameTimer.Timer(timeSpan, lastTime);
                if (timeDifference.Minutes >= 30)
                {
                    isSkr = true;
                    base.armature.animation.Play(CatAction.CATFORTUNE, -1);
                }
            }
        }
        private void Update()
        {
            if (!isSkr && armature != null)
            {
                var timeDifference = GameTimer.Timer(timeSpan, lastTime);
                if (timeDifference.Minutes >= 30)
                {
                    isSkr = true;
                    base.armature.animation.Play(CatAction.CATFORTUNE, -1);
                }
            }
        }
        private void GetCoin()
        {
            // The int overload excludes its maximum, so this gives 1 to 5 coins.
            int coinCount = UnityEngine.Random.Range(1, 6);
            // Started by name so that CreateCoin can stop itself with StopCoroutine using the same
            // name.
            StartCoroutine("CreateCoin", coinCount);

            isSkr = false;
            lastTime = DateTime.Now.Ticks;
            // Freezes on frame 1 of the fortune animation until the next 30-minute wait ends.
            armature.animation.GotoAndStopByFrame("skrrr", 1);
        }
        /// <summary>
        /// 创建钱币效果
        /// </summary>
        /// <returns></returns>
        private IEnumerator CreateCoin(int coinCount)
        {
            WaitForSeconds wait = new WaitForSeconds(0.5f);

            // Reuses inactive coins from earlier rewards first, one every 0.5 s; only the
            // remainder is instantiated and added to the list.
            for (int i = 0; i < coinList.Count; i++)
            {
                if(coinCount > 0 && !coinList[i].IsActive)
                {
                    coinList[i].SetCoin();
                    coinCount--;
                    //获取货币
                    yield return wait;
                }    
            }

            while (coinCount > 0)
            {
                AwardCoin award = Instantiate(coin, transform.parent).GetComponent<AwardCoin>();
                coinList.Add(award);
                coinCount--;
                //获取货币
                yield return wait;
            }

            StopCoroutine("CreateCoin");
        }
        /// <summary>
        /// Builds the armature only on the first show, and the first time records the unlock in the
        /// saved collection data.
        /// </summary>
        public void ShowUnit()
        {
            if (armature == null)
            {
                armature = BuildDragonBone("CatFortune", base.gameObject);
                armature.sortingOrder = 4;
                armature.armature.flipX = true;
                //解锁财福成就
                if(!playerData.isCatFortune)
                {
                    playerData.isCatFortune = true;
                    GameData.OnSavaCollectionData();
                }
            }
            base.gameObject.SetActive(true);
        }

        public void HideUnit()
        {
            base.gameObject.SetActive(false);
        }
        public override void MouseUp()
        {
            if (isSkr)
            {
                GetCoin();
            }
        }
    }
}
