/*
 * The contract for sending command packages to the server and handling the ones received.
 */
namespace Server
{
    /// <summary>
    /// 服务器消息处理
    /// </summary>
    public interface IServerHandler
    {
        void SendMessage(CmdPackge packge);

        void ReceiveMsg(CmdPackge package);
    }
}
