/*
 * Sends load, destroy and show calls to the interstitial held in AdManager's static field.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class Testad : MonoBehaviour
{

    public void LoadAd()
    {
         AdManager.instance.RequestInterstitial();
    }
    public void DeleteAd()
    {
        // Skips the call when no interstitial object exists yet.
        if (AdManager.interstitial != null)
        {
            AdManager.interstitial.Destroy();
        }
    }
    public void ShowAd()
    {
        // Shows it only when AdManager.IsReadySkip returns true.
        if (AdManager.IsReadySkip())
        {
            AdManager.interstitial.Show();
        }
    }
}
