// Stand-in for the Flurry analytics SDK's FlurryAgent (an analytics service, not rebuilt): keeps the session state, sends nothing.
public class FlurryAgent
{
    public static readonly FlurryAgent Instance = new FlurryAgent();

    public string SessionKey { get; private set; }

    public void onStartSession(string apiKey)
    {
        SessionKey = apiKey;
    }

    public void onEndSession()
    {
        SessionKey = null;
    }
}
