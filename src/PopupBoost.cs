/*
 * Shows the boost popup. Active lights one slot for each stored boost, shows the video button when
 * an ad is ready and logs a session event. Until the free boost flag is set, it forces the video
 * button on and shows the free label and the hand hint. Check refreshes only the slots, and OnBack
 * will not close the popup until the free boost has been claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Analytics;

public class PopupBoost : MonoBehaviour
{
    public GameObject btVideo;
    public GameObject[] activeItem;
    private int activeEventCount;
    public Text textBoost;
    public GameObject hand;

    public void Active()
    {
        gameObject.SetActive(true);
        SoundManager.PlaySound("popup");
        activeEventCount = Constant.GetIntPref("Boost_Count", 0);
        // With Boost_Count 2 and four items, items 0 and 1 show and items 2 and 3 hide; a count
        // above the array length lights every item.
        for (int i = 0; i < activeItem.Length; i++)
        {
            activeItem[i].SetActive(i < activeEventCount);
        }

        if (AdManager.IsReady())
        {
            btVideo.SetActive(true);
            ObdetecControl.LogEvent("Main interface Boost reward video is ready","210702");
        }
        else
        {
            btVideo.SetActive(false);
            ObdetecControl.LogEvent("Main interface Boost reward video not ready","210703");
        }

        Parameter[] paramter = new Parameter[] {
            new Parameter( "screen", "mine" ),
            new Parameter( "ui", "ad_boost" ),
            new Parameter( "first_seasion", Splash.session < 2 ? 1 : 0 ),
        };
        Constant.LogFirebaseEvent("seasion_action", paramter);
        
        // This check runs after the ad check, so an unclaimed free boost turns the video button
        // back on even when no ad is ready.
        bool freeBoost = Constant.GetBoolPref("freeboost", false);
        if (!freeBoost)
        {
            textBoost.text = CustomLocalization.Get("free_boost");
            btVideo.SetActive(true);
        }
        else
        {
            textBoost.text = CustomLocalization.Get("watch_video");
        }
        
        hand.SetActive(!freeBoost);
    }

    public void Check()
    {
        activeEventCount = Constant.GetIntPref("Boost_Count", 0);

        for (int i = 0; i < activeItem.Length; i++)
        {
            activeItem[i].SetActive(i < activeEventCount);
        }
    }

    public void OnBack()
    {
        bool freeBoost = Constant.GetBoolPref("freeboost", false);
        if (!freeBoost)
        {
            return;
        }
        
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }
}
