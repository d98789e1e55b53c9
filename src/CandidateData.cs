using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class CandidateData
{
    public ManagerData aManager;
    /// <summary>
    /// Despite the name, this is the expiry time, 30 minutes after creation. It is written in the
    /// sortable ISO form, which Convert.ToDateTime reads in every culture.
    /// </summary>
    public string startTime;

    public static CandidateData NewCandidate()
    {
        CandidateData newData = new CandidateData();
        int maxDay = Constant.GetIntPref("MaxDay");
        // Rolls against the highest day reached: the stored MaxDay or the current Day, whichever
        // is larger.
        if (maxDay < GameManager.instance.Day)
        {
            maxDay = GameManager.instance.Day;
        }
        KeyValuePair<ManagerData.TYPE, int> type = DALVEREX_BaseGameDataMethodExtension.GuardianApplyRandomGuardian(maxDay);
        newData.aManager = new ManagerData(type.Key, type.Value);
        newData.startTime = Constant.GetTimeNow().AddSeconds(30*60).ToString("s");
        return newData;
    }

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }

    public static CandidateData FromJson(string data)
    {
        return JsonUtility.FromJson<CandidateData>(data);
    }

    /// <summary>
    /// True once the expiry time has passed.
    /// </summary>
    public bool CheckTime()
    {
        DateTime time = Convert.ToDateTime(startTime);
        TimeSpan ts = time - Constant.GetTimeNow();
        return ts.TotalSeconds < 0;
    }
}
