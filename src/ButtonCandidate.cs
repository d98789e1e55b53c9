/*
 * The recruit button. It stays hidden until the "manager_tut" pref is true. It loads unexpired
 * candidates from the "Slot" prefs and the last spawn time from "timeNew". While the button is
 * enabled, Check polls both and shows up to three markers for how many candidates are ready.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonCandidate : MonoBehaviour
{
    public GameObject noti;
    public Transform listRecuirt;
    private DateTime timeSpawn = new DateTime();
    private int maxSlot;

    List<CandidateData> listData;

    void Start()
    {
        bool stt = Constant.GetBoolPref("manager_tut", false);
        if (!stt)
        {
            gameObject.SetActive(false);
            return;
        }
        CheckData();
    }

    private void OnEnable()
    {
        bool stt = Constant.GetBoolPref("manager_tut", false);
        if (stt)
        {
            StartCoroutine(Check());
        }
    }

    public void CheckData()
    {
        if (listData == null)
        {
            listData = new List<CandidateData>();
        }
        else
        {
            listData.Clear();
        }
        Read();
    }

    public void Read()
    {
        // Three base slots plus the stored "recuirt_slot" count.
        maxSlot = 3;
        maxSlot += Constant.GetIntPref("recuirt_slot");
        for (int i = 0; i < maxSlot; i++)
        {
            string dataInfo = Constant.GetStringPref("Slot" + i);
            // Empty slots are skipped, and candidates whose time has run out are dropped.
            if (!dataInfo.Equals(string.Empty))
            {
                CandidateData data = CandidateData.FromJson(dataInfo);
                if (!data.CheckTime())
                {
                    listData.Add(data);
                }
            }
        }

        string timeData = Constant.GetStringPref("timeNew");
        if (timeData.Equals(string.Empty))
        {
            timeSpawn = Constant.GetTimeNow();
        }
        else
        {
            timeSpawn = Convert.ToDateTime(timeData);
        }
    }

    /// <summary>
    /// Polls every 2 seconds by restarting itself. Unity stops it on disable and OnEnable restarts
    /// it. Each pass re-reads the stored candidates, so hired, rejected or new ones show at once.
    /// </summary>
    IEnumerator Check()
    {
        CheckData();
        string timeData = Constant.GetStringPref("timeNew");
        if (timeData.Equals(string.Empty))
        {
            timeSpawn = Constant.GetTimeNow();
            // Writes the timestamp in sortable "s" form so Convert.ToDateTime can read it back.
            Constant.SetStringPref("timeNew", timeSpawn.ToString("s"));
        }
        else
        {
            timeSpawn = Convert.ToDateTime(timeData);
        }

        TimeSpan ts = Constant.GetTimeNow() - timeSpawn;
        // Elapsed time in units of 3 hours, plus the stored candidates. For example, 1.5 hours
        // with none stored gives 0.5, so only the marker for i = 0 shows.
        float time = (float)ts.TotalSeconds / (3600 * 3);
        time += listData.Count;
        noti.SetActive(time > 0);
        listRecuirt.gameObject.SetActive(time > 0);
        for (int i = 0; i < 3; i++)
        {
            // Markers fill from the last child backward, and at most three show whatever the
            // count.
            listRecuirt.GetChild(2 - i).gameObject.SetActive(i < time);
        }
        yield return new WaitForSeconds(2);
        StartCoroutine(Check());
    }


}
