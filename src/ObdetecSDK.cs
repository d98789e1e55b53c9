using Firebase.Analytics;

/// <summary>
/// Analytics SDK facade: logs each rewarded-video request with whether a video was ready.
/// </summary>
public static class ObdetecSDK
{
    public static void OnRewardRequest(string placement, bool isReady)
    {
        FirebaseAnalytics.LogEvent("reward_request", new Parameter("placement", placement), new Parameter("ready", isReady ? 1L : 0L));
    }
}
