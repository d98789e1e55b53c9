// Stand-in for the Obdetec analytics SDK (ObdetecSDK): each rewarded-video request is logged as one analytics line.
using Firebase.Analytics;

/// <summary>Logs each rewarded-video request with whether a video was ready.</summary>
public static class ObdetecSDK
{
    public static void OnRewardRequest(string placement, bool isReady)
    {
        FirebaseAnalytics.LogEvent("reward_request", new Parameter("placement", placement), new Parameter("ready", isReady ? 1L : 0L));
    }
}
