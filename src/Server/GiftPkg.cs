/*
 * A serializable gift packet that carries one time as a ticks count.
 */
using System;

namespace Server
{
    /// <summary>
    /// 礼物数据包：时间（Ticks）
    /// </summary>
    [Serializable]
    public class GiftPkg
    {
        public long ticks;
    }
}
