/*
 * Sends analytics events through Firebase Analytics. The static methods need no instance, while
 * LogMainPage goes through the instance that Awake stores.
 */
using Firebase.Analytics;
using UnityEngine;

/// <summary>
/// Analytics facade: every call is one analytics event.
/// </summary>
public class ObdetecControl : MonoBehaviour
{
    public static ObdetecControl instance;

    void Awake()
    {
        instance = this;
    }

    public static void LogEvent(string description, string eventId)
    {
        // Both strings are sent as parameters of one fixed event name.
        FirebaseAnalytics.LogEvent("obdetec_event", new Parameter("id", eventId), new Parameter("description", description));
    }

    public static void LogAdjustEvent(string token)
    {
        FirebaseAnalytics.LogEvent("adjust_event", new Parameter("token", token));
    }

    public void LogMainPage()
    {
        FirebaseAnalytics.LogEvent("main_page");
    }
}
