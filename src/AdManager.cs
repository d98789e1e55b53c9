/*
 * Loads and shows interstitial and rewarded ads through Google Mobile Ads, keeping at most one
 * loaded ad of each kind in static fields. The first access to instance creates the singleton and
 * starts both loads; IsReady and IsReadySkip go through that accessor, so checking readiness also
 * starts loading. A shown rewarded ad is taken out of its field before showing and reloaded when
 * closed; a shown interstitial reloads through its closed event.
 */
using System;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Interstitials and rewarded videos through Google Mobile Ads. Loads on first use; every shown
/// ad is replaced by a fresh load.
/// </summary>
public class AdManager
{
    private const string INTERSTITIAL_ID = "prison-interstitial";
    private const string REWARDED_ID = "prison-rewarded";
    /// <summary>
    /// Created lazily by the instance accessor.
    /// </summary>
    private static AdManager _instance;
    public static InterstitialAd interstitial;
    private static RewardedAd rewarded;

    public static AdManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdManager();
                // Both loads start as soon as the singleton is first created.
                _instance.RequestInterstitial();
                _instance.RequestRewarded();
            }
            return _instance;
        }
    }

    public static bool isShowRate
    {
        get { return Constant.GetBoolPref("showRate", false); }
        set { Constant.SetBoolPref("showRate", value); }
    }

    public void RequestInterstitial()
    {
        InterstitialAd.Load(INTERSTITIAL_ID, new AdRequest(), (ad, error) =>
        {
            // A failed load is only logged and leaves the previous field value untouched.
            if (ad == null)
            {
                Debug.Log("Interstitial failed to load: " + error.GetMessage());
                return;
            }
            interstitial = ad;
            // Closing this interstitial requests the next one.
            ad.OnAdFullScreenContentClosed += RequestInterstitial;
        });
    }

    public void RequestRewarded()
    {
        RewardedAd.Load(REWARDED_ID, new AdRequest(), (ad, error) =>
        {
            if (ad == null)
            {
                Debug.Log("Rewarded video failed to load: " + error.GetMessage());
                return;
            }
            rewarded = ad;
        });
    }

    public static bool IsReady()
    {
        return instance != null && rewarded != null && rewarded.CanShowAd();
    }

    public static bool IsReadySkip()
    {
        return instance != null && interstitial != null && interstitial.CanShowAd();
    }

    public static void ShowAdUnit(string placement)
    {
        // When no interstitial can be shown, a new load is requested and nothing is shown now.
        if (!IsReadySkip())
        {
            instance.RequestInterstitial();
            return;
        }
        Constant.LogFirebaseEvent("ads_interstitial", new Parameter("placement", placement));
        interstitial.Show();
    }

    /// <summary>onRewarded runs once the video was watched to the end and closed; otherwise onFailed.</summary>
    public static void ShowRewardVideo(Action onRewarded, Action onFailed, string type, string placement)
    {
        if (!IsReady())
        {
            instance.RequestRewarded();
            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }
        Constant.LogFirebaseEvent("ads_reward", new Parameter("type", type), new Parameter("placement", placement));
        RewardedAd ad = rewarded;
        // The field is cleared before showing, so IsReady is false and this ad cannot be shown
        // twice until a new one loads.
        rewarded = null;
        bool earned = false;
        // onRewarded or onFailed is chosen only after the ad closes, once the reward callback has
        // had its chance to set earned.
        ad.OnAdFullScreenContentClosed += () =>
        {
            instance.RequestRewarded();
            Action done = earned ? onRewarded : onFailed;
            if (done != null)
            {
                done();
            }
        };
        // The reward callback only records that the reward was earned.
        ad.Show(reward => earned = true);
    }
}
