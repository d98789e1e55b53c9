/*
 * Drives the rate-the-game popup. Active loads the stored low-rating count, shows the popup,
 * registers it with GameManager and records that the prompt was shown. Each button handler closes
 * and unregisters the popup, then logs a Firebase "rate" event whose value names the choice.
 * IsRate reads the "IsRate" preference, which FiveStars sets at once and NotGood sets on the third
 * low rating.
 */
using UnityEngine;
using Firebase.Analytics;

public class PopupRate : MonoBehaviour {
    /// <summary>
    /// Count of NotGood choices, loaded from prefs in Active; Active must run first so that
    /// increments build on the stored value.
    /// </summary>
    private int rateCount;
	public static bool IsRate ()
    {
        return Constant.GetBoolPref ("IsRate", false);
    }

    public void Active ()
    {
        rateCount = Constant.GetIntPref("rateCount", 0);
		gameObject.SetActive (true);
		GameManager.instance.SetPopup(gameObject);
        Parameter[] AnalyticsParameters = {
                    new Parameter ("action_name", "show"),
                    new Parameter ("action_type", "game"),
                    new Parameter ("value", "")
        };
        Constant.LogFirebaseEvent("rate", AnalyticsParameters);

        // Both the static flag and the "showRate" preference record that the prompt has appeared.
        AdManager.isShowRate = true;
        Constant.SetBoolPref("showRate", true);
	}

	public void NotGood () {
		GameManager.instance.ShowMessage ("Thankyou for your review!");
        rateCount++;
        Constant.SetIntPref("rateCount", rateCount);
        // For example, stored 2 becomes 3 here and sets IsRate; counts of 1 or 2 leave it unset.
        if (rateCount >= 3)
        {
            Constant.SetBoolPref("IsRate", true);
        }
        gameObject.SetActive (false);
        GameManager.instance.RemovePopup(gameObject);
        Parameter[] AnalyticsParameters = {
                    new Parameter ("action_name", "show"),
                    new Parameter ("action_type", "user"),
                    new Parameter ("value", "1_4stars")
        };
        Constant.LogFirebaseEvent("rate", AnalyticsParameters);
    }

	public void FiveStars () {
		// Opens the app's store page, then marks IsRate so that IsRate() returns true from then
		// on.
		Application.OpenURL ("market://details?id=com.idle.miner.inc.tycoon.prison.clicker.lantenia");
        Constant.SetBoolPref("IsRate", true);
		gameObject.SetActive (false);
		GameManager.instance.RemovePopup(gameObject);
        Parameter[] AnalyticsParameters = {
                    new Parameter ("action_name", "show"),
                    new Parameter ("action_type", "user"),
                    new Parameter ("value", "5stars")
        };
        Constant.LogFirebaseEvent("rate", AnalyticsParameters);
    }

	/// <summary>
	/// Closes without touching rateCount or IsRate and only logs the "later" choice.
	/// </summary>
	public void OnBack () {
		gameObject.SetActive (false);
		GameManager.instance.RemovePopup(gameObject);
        Parameter[] AnalyticsParameters = {
                    new Parameter ("action_name", "show"),
                    new Parameter ("action_type", "user"),
                    new Parameter ("value", "later")
        };
        Constant.LogFirebaseEvent("rate", AnalyticsParameters);
    }
}
