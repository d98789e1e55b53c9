/// <summary>Launch count: "session" pref, raised once per process start.</summary>
public static class Splash
{
    public static int session;
    static bool counted;

    public static void CountSession()
    {
        if (counted)
        {
            return;
        }
        counted = true;
        session = Constant.GetIntPref("session", 0) + 1;
        Constant.SetIntPref("session", session);
    }
}
