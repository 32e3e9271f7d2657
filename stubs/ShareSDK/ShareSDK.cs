// Stand-in for the sharing SDK: it takes a share for a platform and reports the result to the
// caller's handler at once. Nothing goes over the network.
using System;

namespace ShareSDK
{
    public enum ShareState { Success, Fail }

    public delegate void ShareResultHandler(string platform, ShareState state);

    public sealed class ShareClient
    {
        static readonly string[] _platforms = { "WeChatMoments", "WeChat", "Microblog" };

        public ShareResultHandler resultHandler;

        /// <summary>Shares to a platform the SDK knows; any other name fails.</summary>
        public void Share(string platform)
        {
            bool known = Array.IndexOf(_platforms, platform) >= 0;
            Console.WriteLine("ShareSDK: " + (known ? "shared to " : "unknown platform ") + platform);
            if (resultHandler != null) resultHandler(platform, known ? ShareState.Success : ShareState.Fail);
        }
    }
}
