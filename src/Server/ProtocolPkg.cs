/*
 * A serializable envelope that pairs a command string with any serializable payload.
 */
using System;

namespace Server
{
    /// <summary>
    /// 协议包：命令与内容
    /// </summary>
    [Serializable]
    public class ProtocolPkg
    {
        public string cmd;
        public object pkg;
    }
}
