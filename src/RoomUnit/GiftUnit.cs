/*
 * Requests a food gift from the server at meal hours and shows the food when the reply arrives.
 * UnitUpdate polls at 12:00–12:59 and 18:00–20:59. It sends a HOMEGIFT package once at least a
 * full day has passed since takeOutTimer. If no accepted reply arrives within TIMEDOUT seconds,
 * the request flag clears so the request can be sent again. ReceiveMsg shows the food when the
 * echoed time falls in the same hours, and clicking the food hides it and sends a +20 power
 * message.
 */
using System;
using UnityEngine;
using Server;

namespace RoomUnit
{
    public sealed class GiftUnit : UnitComponent, IServerHandler, IUnitAction
    {
        [Header("食物游戏物体")]
        public GameObject food;
        /// <summary>
        /// 是否获得礼物
        /// </summary>
        private bool _isGetGift;
        /// <summary>
        /// 是否接受礼物
        /// </summary>
        private bool _isAcquireGift;
        /// <summary>
        /// 礼物限时
        /// </summary>
        private float _giftTime;
        /// <summary>
        /// 最长限制
        /// </summary>
        private const float TIMEDOUT = 10f;

        private PlayerData _playerData;
        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            UnitySingleton<Network>.Instance.AddServiceListener(ProtocolFlag.HOMEGIFT, ReceiveMsg);
            _playerData = GameData.Data;
        }

        public void UnitUpdate()
        {
            if (!_isGetGift)
            {
                if (DateTime.Now.Hour == 12 || (DateTime.Now.Hour >= 18 && DateTime.Now.Hour <= 20))
                {
                    var timespan = new TimeSpan(DateTime.Now.Ticks - _playerData.takeOutTimer).Days;
                    // TimeSpan.Days counts whole days, so 23 hours gives 0. A takeOutTimer of 0
                    // never passes, so requests start only after a first gift has been recorded.
                    if (_playerData.takeOutTimer > 0L && timespan >= 1)
                    {
                        _isGetGift = true;
                        UnitySingleton<Network>.Instance.InitNetwork();
                        UnitySingleton<Network>.Instance.SendPkg(ProtocolFlag.HOMEGIFT, new ProtocolPkg { pkg = new GiftPkg { ticks = DateTime.Now.Ticks } });
                    }
                }
            }
            else if (!_isAcquireGift)
            {
                // The timeout counts only while waiting for a reply and stops once the food is
                // accepted.
                _giftTime += Time.deltaTime;
                if (_giftTime >= TIMEDOUT)
                {
                    _giftTime = 0;
                    _isGetGift = false;
                }
            }
        }

        public override void MouseDown()
        {
            //只有接受了礼物，才去判断玩家对食物的点击
            if (_isGetGift)
            {
                base.MouseDown();
            }
        }

        public override void MouseUp()
        {
            base.MouseUp();

            //还没有获得礼物暂时不能判断
            if (!_isAcquireGift)
            {
                return;
            }

            // The flags are reset before the food check, so polling resumes after any click on an
            // accepted gift.
            _giftTime = 0;
            _isAcquireGift = false;
            _isGetGift = false;

            if (food.activeSelf)
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("压缩饼干");
                food.SetActive(false);
                _isGetGift = false;
                //体力+20
                Singleton<UnitUIManager>.Instance.SendMessage("PhysicalPower", "tili", new string[] { "tili", "20" });
            }
        }

        public void SendMessage(CmdPackge packge)
        {

        }

        public void ReceiveMsg(CmdPackge package)
        {
            // Duplicate replies are ignored while a gift is pending or the food is visible.
            if (_isAcquireGift || food.activeSelf)
            {
                return;
            }

            var pkg = package.pkg;
            var giftPkg = (GiftPkg)pkg.pkg;
            var t = new DateTime(giftPkg.ticks);
            // The hour comes from the echoed ticks sent in UnitUpdate, not from the time of
            // receipt.
            var h = t.Hour;
            if (h == 12 || (h >= 18 && h <= 20))
            {
                _isAcquireGift = true;
                food.SetActive(true);
                _playerData.takeOutTimer = DateTime.Now.Ticks;
                GameData.OnSavaPlayerData();
            }
        }

    }
}
