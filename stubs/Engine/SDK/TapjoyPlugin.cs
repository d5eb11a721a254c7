// Stand-in for the Tapjoy ad SDK's TapjoyPlugin (an ad service, not rebuilt): records the connect request and contacts no one.
using System.Collections.Generic;

public static class TapjoyPlugin
{
    public static bool LoggingEnabled { get; private set; }
    public static string ConnectedAppId { get; private set; }

    public static void EnableLogging(bool enable)
    {
        LoggingEnabled = enable;
    }

    public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, string> flags = null)
    {
        ConnectedAppId = appId;
    }
}
