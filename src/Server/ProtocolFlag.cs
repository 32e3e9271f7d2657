namespace Server
{
    /// <summary>
    /// 协议类型 (包头中的协议标识)
    /// </summary>
    public enum ProtocolFlag
    {
        KeepAlive,
        MESSAGEBOARD,
        HOMEGIFT,
    }
}
