/*
 * Routes messages by type through one static dictionary shared by all callers. Listeners of a type
 * are combined into one multicast delegate and called in the order they were added.
 */
using System.Collections.Generic;

namespace BRARILIO
{
    /// <summary>
    /// 消息传递中心：按消息类型登记与分发
    /// </summary>
    public class MessageCenter
    {
        //委托：消息传递
        public delegate void DelMessageDelivery(KeyValuesUpdate kv);

        //消息中心缓存集合
        private static Dictionary<string, DelMessageDelivery> _dicMessages = new Dictionary<string, DelMessageDelivery>();

        /// <summary>
        /// 增加消息的监听
        /// </summary>
        public static void AddMsgListener(string messageType, DelMessageDelivery handler)
        {
            if (!_dicMessages.ContainsKey(messageType))
            {
                _dicMessages.Add(messageType, null);
            }
            // A handler added twice is called twice for each message.
            _dicMessages[messageType] += handler;
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        public static void SendMessage(string messageType, KeyValuesUpdate kv)
        {
            DelMessageDelivery del;
            // Sending a type with no listeners does nothing.
            if (_dicMessages.TryGetValue(messageType, out del) && del != null)
            {
                del(kv);
            }
        }
    }
}
