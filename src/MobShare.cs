/*
 * Wraps a share client as a singleton. Share creates the client on first use. Each successful
 * result sends a "Dailyshare" message carrying the platform name to MessageCenter listeners.
 */
using BRARILIO;
using ShareSDK;

/// <summary>
/// 分享：交给分享 SDK，分享成功后发送每日分享消息
/// </summary>
public class MobShare : UnitySingleton<MobShare>
{
    private ShareClient client;

    public void Init()
    {
        // Init returns early once a client exists, so the result handler is attached only once.
        if (client != null)
        {
            return;
        }
        client = new ShareClient();
        client.resultHandler = OnShareResult;
    }

    public void Share(string platform)
    {
        Init();
        client.Share(platform);
    }

    private void OnShareResult(string platform, ShareState state)
    {
        // Failed or cancelled shares send nothing.
        if (state == ShareState.Success)
        {
            MessageCenter.SendMessage("Dailyshare", new KeyValuesUpdate("DAILYSHARE", platform));
        }
    }
}
