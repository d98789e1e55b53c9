using System;
using UnityEngine;

/// <summary>
/// Opens PopupBoost and grants its boost: the first one free, later ones by rewarded video. Each
/// starts the COIN boost for its time; "Boost_Count" is the number of boost periods still left
/// and "Boost_End" keeps the end across restarts.
/// </summary>
public class AdBoostController : MonoBehaviour
{
    public static AdBoostController instance;
    public PopupBoost popupBoost;

    public int ActiveEventCount
    {
        get { return Constant.GetIntPref("Boost_Count", 0); }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        string end = Constant.GetStringPref("Boost_End", string.Empty);
        if (!end.Equals(string.Empty))
        {
            float left = (float)(Convert.ToDateTime(end) - Constant.GetTimeNow()).TotalSeconds;
            BoostManager._instance.timeLeft[(int)BoostManager.BoostType.COIN] = Mathf.Max(0, left);
        }
        UpdateCount();
    }

    void Update()
    {
        UpdateCount();
    }

    public void OnShowBoostFirstTime()
    {
        OnClick();
    }

    public void OnClick()
    {
        popupBoost.Active();
        GameManager.instance.SetPopup(popupBoost.gameObject);
    }

    /// <summary>The popup's video button: free the first time, then a rewarded video.</summary>
    public void OnVideoClick()
    {
        if (!Constant.GetBoolPref("freeboost", false))
        {
            TakeBoost();
            return;
        }
        ObdetecSDK.OnRewardRequest("Boost", AdManager.IsReady());
        if (AdManager.IsReady())
        {
            AdManager.ShowRewardVideo(TakeBoost, null, "boost", "Boost");
        }
        else
        {
            GameManager.instance.ShowMessage("Video is not ready");
        }
    }

    void TakeBoost()
    {
        BoostManager._instance.AddBoost(BoostManager.BoostType.COIN);
        Constant.SetBoolPref("freeboost", true);
        float left = BoostManager._instance.timeLeft[(int)BoostManager.BoostType.COIN];
        Constant.SetStringPref("Boost_End", Constant.GetTimeNow().AddSeconds(left).ToString("s"));
        UpdateCount();
        popupBoost.hand.SetActive(false);
        popupBoost.textBoost.text = CustomLocalization.Get("watch_video");
    }

    void UpdateCount()
    {
        BoostManager boost = BoostManager._instance;
        int count = Mathf.CeilToInt(boost.timeLeft[(int)BoostManager.BoostType.COIN]
            / boost.boostTime[(int)BoostManager.BoostType.COIN]);
        if (count != ActiveEventCount)
        {
            Constant.SetIntPref("Boost_Count", count);
            popupBoost.Check();
        }
    }
}
