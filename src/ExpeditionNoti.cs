/*
 * Checks once a second whether to light the expedition badges. They show when expeditions are
 * available (room 4 is unlocked or the reset_time pref is positive) and either none is running or
 * the running one's finish time in expedition_start has passed. While one is still running, eff is
 * shown instead. OnClick toggles this object's own active state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionNoti : MonoBehaviour
{
    public GameObject noty;
    public GameObject noty1;
    public GameObject eff;
    string timeData;
    System.DateTime expeditionTime;

    public void OnClick()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }

    void Start()
    {
        StartCoroutine(CheckNoti());
    }

    IEnumerator CheckNoti()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);

            // Both badges are cleared on each tick before the checks, so they stay lit only while
            // a condition still holds.
            noty.SetActive(false);
            noty1.SetActive(false);
            if (RoomController.IsUnlock(4) || Constant.GetIntPref("reset_time", 0) > 0)
            {
                int status = Constant.GetIntPref("expedition_status", 0);
                // Zero is the idle status, which ExpeditionProcessing.OnGetReward writes back
                // after a claim.
                if (status == 0)
                {
                    noty.SetActive(true);
                    noty1.SetActive(true);
                }
                else
                {
                    string data = Constant.GetStringPref("expedition_start", string.Empty);
                    if (data != string.Empty)
                    {
                        // The end time is stored in the sortable ISO form, which Convert.ToDateTime
                        // reads in every culture.
                        expeditionTime = System.Convert.ToDateTime(data);
                        if (System.DateTime.Compare(expeditionTime, System.DateTime.Now) <= 0)
                        {
                            noty.SetActive(true);
                            noty1.SetActive(true);
                            if (eff != null)
                            {
                                eff.SetActive(false);
                            }
                        }
                        else
                        {
                            if (eff != null)
                            {
                                eff.SetActive(true);
                            }
                        }
                    }
                }
            }
            else
            {
                noty.SetActive(false);
                noty1.SetActive(false);
            }
        }
    }
}
