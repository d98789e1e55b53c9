/*
 * Tracks a server-supplied clock and persisted daily streak counters. Start requests the current
 * Unix time from a web endpoint, schedules a Firebase package report ten seconds later, and
 * updates the first-day, streak and reward counters from the device clock. Once the request
 * succeeds, systemTime and timeStartSecond anchor GetCurrentTime and GetNextDayTime, hasInternet
 * is set and OnInternetCollected is raised; a failed request is retried when the app resumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class TimeController : MonoBehaviour {
    private static TimeController _instance;
    public bool hasInternet;
    public static Action OnInternetCollected;
    public string curTime;
    public DateTime systemTime;
    public float timeStartSecond;
    public bool isFirstDay = true;
    public int continuous = 0;
    public int rewardCount = 0;
    string saveDate;

    public static TimeController GetInstance() {
        // The only place _instance is assigned, so the first call always builds a new GameObject.
        if (_instance == null) {
            TimeController tmp = new GameObject().AddComponent<TimeController>();
            _instance = tmp;
        }
        return _instance;
    }

    public void AddRewardCount() {
        rewardCount++;
        Constant.SetIntPref("rewardCount", rewardCount);
        // Logs an event only when the count reaches exactly 3 or 7.
        switch (rewardCount) {
            case 3:
                ObdetecControl.LogAdjustEvent("f3czoy");
                break;
            case 7:
                ObdetecControl.LogAdjustEvent("3svp8t");
                break;
        }
    }

    void CheckFirstDay() {
        // A stored firstDay of 0, or none at all, means the player is still on their first day.
        isFirstDay = Constant.GetIntPref("firstDay", 0) == 0;
        continuous = Constant.GetIntPref("continuous", 0);
        rewardCount = Constant.GetIntPref("rewardCount", 0);
        saveDate = Constant.GetStringPref("saveDate", string.Empty);
        DateTime recordDate;
        if (saveDate == string.Empty) {
            recordDate = DateTime.Now;
            Constant.SetStringPref("saveDate", recordDate.Date.ToString("s"));
        } else {
            // The date is written in the sortable ISO form, which parses the same in every culture.
            recordDate = Convert.ToDateTime(saveDate);
            // recordDate is midnight of the saved day, so saved yesterday and now 10:00 gives 1
            // day 10 hours, Days = 1; the same day gives Days = 0.
            TimeSpan diff = DateTime.Now - recordDate;
            if (diff.Days > 0) {
                Constant.SetIntPref("firstDay", 1);
                isFirstDay = false;
            }
            // Within two days and on a new calendar day the streak grows; after three or more
            // days, say Days = 3, streak and reward count reset to 0.
            if (diff.Days <= 2) {
                // saveDate is rewritten at each start (below), so this compares against the
                // previous session's day.
                if (DateTime.Now.Day != recordDate.Day) {
                    continuous++;
                    Constant.SetIntPref("continuous", continuous);
                    switch (continuous) {
                        case 3:
                            ObdetecControl.LogAdjustEvent("i0u80q");
                            break;
                        case 7:
                            ObdetecControl.LogAdjustEvent("uqhrif");
                            break;
                    }
                }
            } else {
                continuous = rewardCount = 0;
                Constant.SetIntPref("continuous", 0);
                Constant.SetIntPref("rewardCount", 0);
            }
            Constant.SetStringPref("saveDate", DateTime.Now.Date.ToString("s"));
        }
    }

    void Start() {
        StartCoroutine(RequestTime());
        Invoke("CheckPackage", 10);
        CheckFirstDay();
    }

    void CheckPackage() {
        string[] packages = { "com.droidhang.ad", "com.fluffyfairygames.idleminertycoon", "com.kwalee.idlefishing", "com.futureplay.boots", "io.evolutiongames.mergebattleweapon",
        "com.fluffyfairygames.idlefactorytycoon", "com.futureplay.city", "com.TironiumTech.IdlePlanetMiner", "com.alegrium.cong2"};
        // Sends one "similar" event per package, with whether it is installed and whether
        // Splash.session is below 2.
        for (int pos = 0; pos < packages.Length; pos++) {
            string installed = string.Empty;
            if (Constant.CheckInstallPackage(packages[pos])) {
                installed = "yes";
            } else {
                installed = "no";
            }
            Firebase.Analytics.Parameter[] levelParameters = new Firebase.Analytics.Parameter[] {
                new Firebase.Analytics.Parameter("action_name", "app_start"),
                new Firebase.Analytics.Parameter("action_type", "game"),
                new Firebase.Analytics.Parameter("value", string.Empty),
                new Firebase.Analytics.Parameter("status_package_name", packages[pos]),
                new Firebase.Analytics.Parameter("status_installed", installed),
                new Firebase.Analytics.Parameter("status_first_open_app",  Splash.session < 2 ? "yes" : "no")
            };
            Constant.LogFirebaseEvent("similar", levelParameters);
        }
    }

    public DateTime GetCurrentTime() {
        // Before any successful request systemTime is default, so this returns year 1 plus uptime.
        DateTime time = systemTime.AddSeconds(Time.realtimeSinceStartup - timeStartSecond);
        return time;
    }

    public TimeSpan GetNextDayTime() {
        DateTime time = systemTime.AddSeconds(Time.realtimeSinceStartup - timeStartSecond);
        // Milliseconds stay in both values and cancel, so at 22:30:15.5 the result is exactly
        // 1:29:45.
        DateTime nextDay = time.Subtract(new TimeSpan(time.Hour, time.Minute, time.Second)).AddDays(1);
        return nextDay - time;
    }

    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp) {
        DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
        return dtDateTime;
    }

    IEnumerator RequestTime() {
        {
            WWWForm form = new WWWForm();
            WWW www = new WWW("http://time.example/index.php?index=get_time", form);
            yield return www;
            if (string.IsNullOrEmpty(www.error)) {
                curTime = www.text;
                // A body that double.Parse cannot read throws, ending the coroutine before
                // hasInternet is set.
                systemTime = UnixTimeStampToDateTime(double.Parse(curTime));
                // Stores uptime at the response so GetCurrentTime can advance server time without
                // new requests.
                timeStartSecond = Time.realtimeSinceStartup;
                hasInternet = true;
                if (OnInternetCollected != null) {
                    OnInternetCollected();
                }
            }
        }
    }
    void OnApplicationPause(bool pauseStatus) {
        if (!pauseStatus) {
            // Retries on resume only while no request has succeeded.
            if (!hasInternet) {
                StartCoroutine(RequestTime());
            }
        }
    }
}
