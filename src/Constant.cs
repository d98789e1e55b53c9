/*
 * Static helpers shared by the game: typed PlayerPrefs wrappers, the current time, analytics
 * logging, short number formatting and an installed-app check on Android. It also holds the layout
 * of the 65 global room indices, which START_ROOM splits into mines. Prisoner and reset-medal
 * totals are built from the formula system and the saved room levels.
 */
using System;
using System.Globalization;
using Firebase.Analytics;
using UnityEngine;

/// <summary>
/// Shared constants, prefs access (bools stored as ints), analytics and number display.
/// </summary>
public static class Constant
{
    /// <summary>
    /// Global index of each mine's first room; mine i runs from START_ROOM[i] up to the next entry,
    /// or TOTAL_ROOM for the last mine. The mines therefore hold 16, 16, 17 and 16 rooms.
    /// </summary>
    public static int[] START_ROOM = { 0, 16, 32, 49 };
    public const int TOTAL_ROOM = 65;
    static readonly string[] UNITS = { "", "K", "M", "B", "T" };

    public static int GetIntPref(string key, int def = 0)
    {
        return PlayerPrefs.GetInt(key, def);
    }

    public static void SetIntPref(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static bool GetBoolPref(string key, bool def)
    {
        return PlayerPrefs.GetInt(key, def ? 1 : 0) != 0;
    }

    public static void SetBoolPref(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static string GetStringPref(string key, string def = "")
    {
        return PlayerPrefs.GetString(key, def);
    }

    public static void SetStringPref(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static double GetDoublePref(string key, double def = 0)
    {
        double v;
        // Doubles are kept as invariant-culture strings, so a locale with a decimal comma cannot
        // break parsing; a missing or unparsable value returns def.
        return double.TryParse(GetStringPref(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def;
    }

    public static void SetDoublePref(string key, double value)
    {
        // The "R" round-trip format makes GetDoublePref read back exactly the value saved.
        SetStringPref(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    /// <summary>Server time once TimeController has it, else the device clock.</summary>
    public static DateTime GetTimeNow()
    {
        TimeController tc = TimeController.GetInstance();
        return tc.hasInternet ? tc.GetCurrentTime() : DateTime.Now;
    }

    public static void LogFirebaseEvent(string name, params Parameter[] p)
    {
        // With no parameters it calls the plain LogEvent overload instead of passing an empty
        // array.
        if (p == null || p.Length == 0)
        {
            FirebaseAnalytics.LogEvent(name);
        }
        else
        {
            FirebaseAnalytics.LogEvent(name, p);
        }
    }

    public static void LogUserProperty(string name, string value)
    {
        FirebaseAnalytics.SetUserProperty(name, value);
    }

    /// <summary>1234 → "1.23K", 999 → "999"; units K, M, B, T, then aa, ab, ...</summary>
    public static string ToDoubleString(double value)
    {
        if (value < 0)
        {
            // A negative value is formatted by its absolute value with a leading minus.
            return "-" + ToDoubleString(-value);
        }
        if (value < 1000)
        {
            // Values below 1000 are floored with no unit, so 999.9 shows "999".
            return Math.Floor(value).ToString("0", CultureInfo.InvariantCulture);
        }
        int n = 0;
        // Each step divides by 1000 and counts one unit; the cap of 700 bounds the loop for huge
        // values.
        while (value >= 1000 && n < 700)
        {
            value /= 1000;
            n++;
        }
        // Past T (n of 5 or more) the unit is two letters: n = 5 gives "aa", n = 30 gives "az" and
        // n = 31 gives "ba".
        string unit = n < UNITS.Length ? UNITS[n]
            : "" + (char)('a' + (n - UNITS.Length) / 26) + (char)('a' + (n - UNITS.Length) % 26);
        // Floors to two decimals and drops trailing zeros: 1234 becomes 1.234, then 1.23, then
        // "1.23K"; 1500 becomes "1.5K".
        return (Math.Floor(value * 100) / 100).ToString("0.##", CultureInfo.InvariantCulture) + unit;
    }

    /// <summary>Asks the device's package manager whether an app is installed.</summary>
    public static bool CheckInstallPackage(string androidPackageId)
    {
        try
        {
            // Any failure in these Java calls, including running off Android, lands in the catch
            // and returns false.
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject manager = activity.Call<AndroidJavaObject>("getPackageManager");
            // A non-null launch intent counts as installed.
            return manager.Call<AndroidJavaObject>("getLaunchIntentForPackage", androidPackageId) != null;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static int GetMineOfRoom(int globalRoomIndex)
    {
        // A negative index matches no entry and falls through to mine 0; index 49 returns mine 3.
        for (int i = START_ROOM.Length - 1; i >= 0; i--)
        {
            if (globalRoomIndex >= START_ROOM[i])
            {
                return i;
            }
        }
        return 0;
    }

    public static int GetRoomCount(int mine)
    {
        // Example: mine 2 spans 49 - 32 = 17 rooms; the last mine ends at TOTAL_ROOM.
        return (mine + 1 < START_ROOM.Length ? START_ROOM[mine + 1] : TOTAL_ROOM) - START_ROOM[mine];
    }

    /// <summary>Prisoners of every unlocked room of every mine, from the saved levels.</summary>
    public static int GetTotalPrisonAllMine()
    {
        double total = 0;
        for (int i = 0; i < TOTAL_ROOM; i++)
        {
            total += DALVEREX_FormulaSystem.ResetSystemGeneratorTotalPrisoner(i, RoomController.GetLevel(i));
        }
        // The sum is kept in a double and clamped to int.MaxValue before the cast, so large totals
        // do not overflow.
        return (int)Math.Min(total, int.MaxValue);
    }

    /// <summary>Medals a reset pays for that many prisoners: floor(sqrt(prisoners / 10)).</summary>
    public static int GetResetRewardValue(int totalPrisoners)
    {
        // Example: 1000 prisoners gives sqrt(100) = 10 medals; a negative count is treated as 0.
        return (int)Math.Floor(Math.Sqrt(Math.Max(0, totalPrisoners) / 10.0));
    }
}
