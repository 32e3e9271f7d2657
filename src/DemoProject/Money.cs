/*
 * Keeps the coin balance saved under "Money" in PlayerPrefs, shows it in a Text found by scene
 * path, and plays a pooled coin particle effect on earnings. InitializeMoney must run first,
 * because PayIn, Earning and the effect use the text, anchor and prefab it sets up. Earnings are
 * capped at 99999, and each change is saved and shown at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    /// <summary>
    /// 金币类设计实现
    /// </summary>
    public class Money : IMoney
    {
        #region 字段 Fields
        /// <summary>
        /// 玩家存款
        /// </summary>
        private float _balance;
        /// <summary>
        /// 金钱名称
        /// </summary>
        const string Name = "Money";
        /// <summary>
        /// 金钱初始值
        /// </summary>
        const float InitialValue = 0;
        /// <summary>
        /// 金钱上限
        /// </summary>
        const float UpperLimit = 99999;
        /// <summary>
        /// 金钱文本路径
        /// </summary>
        const string Path = @"Canvas(Clone)/Fixed/FixedForm(Clone)/Money/BackGround/MonyText"; 

        /// <summary>
        /// 金钱文本
        /// </summary>
        Text MoneyText;

        /// <summary>
        /// 金币效果
        /// </summary>
        ParticleSystem coinEffet;

        /// <summary>
        /// 坐标系
        /// </summary>
        Transform transform;

        /// <summary>
        /// 金币对象池
        /// </summary>
        List<ParticleSystem> coinEffetPool = new List<ParticleSystem>();
        #endregion

        #region 方法  Methods

        /// <summary>
        /// 初始化金钱数据
        /// </summary>
        public void InitializeMoney()
        {
            //初始化存钱罐

            if (PlayerPrefs.HasKey(Name))
            {
                _balance = PlayerPrefs.GetFloat(Name);
            }
            else
            {
                // A new player starts with 50 coins.
                PlayerPrefs.SetFloat(Name, 50);
                _balance = PlayerPrefs.GetFloat(Name);
            }

            // GameObject.Find takes the full scene path and returns only an active object there.
            MoneyText = GameObject.Find(Path).GetComponent<Text>();
            MoneyText.text = _balance.ToString();

            transform = GameObject.Find(@"Canvas(Clone)/Fixed/FixedForm(Clone)/Money").transform;
            // The coin_ps particle system from Resources is the template that PlayCoinEffet clones
            // under the Money transform.
            coinEffet = Resources.LoadAsync("coin_ps", typeof(ParticleSystem)).asset as ParticleSystem;
        }

        /// <summary>
        /// 检查余额是否足够
        /// </summary>
        /// <param name="value">金钱</param>
        /// <returns>结果</returns>
        public bool CanAfford(float value)
        {
            // An equal balance counts as affordable, e.g. 50 covers a price of 50.
            if (_balance >= value)
            {
                return true;
            }
            else
            {
                Debug.Log(_balance);
                return false;
            }  
        }

        /// <summary>
        /// 付钱
        /// </summary>
        /// <param name="value">金钱</param>
        public void PayIn(float value)
        {
            // This subtracts with no lower bound, so callers check with CanAfford first. The result
            // is saved and shown at once.
            _balance -= value;
            PlayerPrefs.SetFloat(Name, _balance);
            MoneyText.text = _balance.ToString();
        }

        /// <summary>
        /// 挣钱
        /// </summary>
        /// <param name="value">金钱</param>
        public void Earning(float value, bool isPlay=true)
        {
            if (isPlay)
            {
                PlayCoinEffet();
            }

            // Earnings are capped at 99999, e.g. 99990 plus 20 gives 99999; the effect still plays
            // when capped.
            if (_balance + value > UpperLimit)
            {
                _balance = UpperLimit;
            }
            else
            {
                _balance += value;
            }
            PlayerPrefs.SetFloat(Name, _balance);
            MoneyText.text = _balance.ToString();
        }

        /// <summary>
        /// 记录玩家余额
        /// </summary>
        public float Balance
        {
            get { return _balance; }
        }

        /// <summary>
        /// 播放金币效果
        /// </summary>
        void PlayCoinEffet()
        {
            bool isAdd = false;
                
            // The first pooled system that is not playing is replayed; a new clone is added only
            // when the pool is empty or every entry is playing, so the pool grows with overlapping
            // earnings.
            if (coinEffetPool.Count > 0)
            {
                isAdd = true;

                for (int i = 0; i < coinEffetPool.Count; i++)
                {
                    if (coinEffetPool[i].isPlaying == false)
                    {
                        coinEffetPool[i].Play();
                        isAdd = false;
                        break;
                    }
                }
            }
            else
            {
                isAdd = true;
            }

            if (isAdd)
            {
                // The clone is placed under the Money transform with worldPositionStays false, so
                // it keeps the prefab's local layout.
                ParticleSystem particle = Object.Instantiate(coinEffet, transform, false).GetComponent<ParticleSystem>();
                particle.Play();

                coinEffetPool.Add(particle);
            }

        }

        #endregion
    }
}
