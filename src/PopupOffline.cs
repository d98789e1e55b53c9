/*
 * Shows an offline-earnings popup and pays out the amount it was opened with. Init stores that
 * amount, hides iapView, writes the elapsed and maximum offline seconds as h:mm:ss, fills the
 * progress bar with their ratio, and logs display events. OnBack pays the stored value straight
 * away. OnX3Reward requests a rewarded video, and its completion callback OnCompleteAds pays five
 * times the value. Both payout paths hide the popup, show iapView again and call the daily reward
 * popup's AutoActive.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Firebase.Analytics;

public class PopupOffline : MonoBehaviour
{

    public Text textTime;
    public Text textValue;
    public Text textMax;
    public Image process;
    public GameObject iapView;
    /// <summary>
    /// Amount passed to Init and read later by OnBack and OnCompleteAds; nothing here clears it
    /// after a payout.
    /// </summary>
    private double value;
    public void Init(int second, double value, int timeMax)
    {
        this.value = value;

        iapView.SetActive(false);
        gameObject.SetActive(true);


        // Hours are not padded, but minutes and seconds are: 3725 s gives 3725/3600=1, 125/60=2,
        // 3725%60=5, shown as "1:02:05".
        string time = string.Format("{0}:{1:D2}:{2:D2}", second / 3600, second % 3600 / 60, second % 60);
        textTime.text = time;

        string timeMax1 = string.Format("{0}:{1:D2}:{2:D2}", timeMax / 3600, timeMax % 3600 / 60, timeMax % 60);
        textMax.text = CustomLocalization.Get("offline_max") + " " + timeMax1;

        // The float cast avoids integer division, so 1800 of 7200 seconds gives 0.25 rather than
        // 0.
        float percent = (float)second / timeMax;

        process.fillAmount = percent;

        textValue.text = Constant.ToDoubleString(value);

        // first_seasion is 1 while Splash.session is below 2 and 0 after that.
        Parameter[] x = {
                new Parameter("screen", "mine"),
                new Parameter("ui", "offline_coin"),
                new Parameter("first_seasion", Splash.session < 2 ? 1 : 0)
            };
        Constant.LogFirebaseEvent("seasion_action", x);

        ObdetecControl.LogEvent("Offline rewards button display", "100500");
        ObdetecControl.LogEvent("Offline login reward interface impressions", "100501");
    }

    public void OnBack()
    {
        // Five coin particles fly from the popup to the coin icon, each given value/5. The actual
        // credit is the single Mission.MineCoin call below.
        for (int i = 0; i < 5; i++)
        {
            Transform particle = MyPool.SpawnObj("UI", "CoinEffectCollect", GameManager.instance.textView);
            particle.transform.position = transform.position;
            particle.GetComponent<CoinEffectCollect>().Init(GameManager.instance.coinIcon.transform.position, value / 5f);
        }
        Mission.MineCoin(value);
        gameObject.SetActive(false);
        iapView.SetActive(true);
        SoundManager.PlaySound("upgrade");
        GameManager.instance.popupDailyReward.AutoActive();
        // The ads_script event with status 0 is logged only when an ad is ready at the moment of
        // closing.
        if (AdManager.IsReady())
        {
            Parameter[] x = {
            new Parameter("type", "offline_coin"),
            new Parameter("status", 0),
            new Parameter("current_day", GameManager.instance.Day)
        };
            Constant.LogFirebaseEvent("ads_script", x);

        }
        GameManager.instance.popupUpdate.Check();
        // force show offline reward
        if(DALVEREX_BaseGameDataMethodExtension.GetConfigForceAds().isForceOfflineMode > 0)
        { 
            AdManager.ShowAdUnit("offline");
        }
    }
    public void OnX3Reward()
    {
        ObdetecSDK.OnRewardRequest("offline", AdManager.IsReady());
        if (AdManager.IsReady())
        {
            // OnCompleteAds is passed as the completion callback, so no coins are granted here;
            // the payout happens only when that callback runs.
            AdManager.ShowRewardVideo(OnCompleteAds, null, "offline_coin", "offline");
            ObdetecControl.LogEvent("Offline login reward video is ready", "100502");
            ObdetecControl.LogEvent("Offline login reward video play button click", "100504");
            ObdetecControl.LogEvent("Offline login reward video show", "100505");
        }
        else
        {
            GameManager.instance.ShowMessage("Video is loading. Please wait a moment!");
            ObdetecControl.LogEvent("Offline login reward video not ready", "100503");
        }

        // Status 1 is logged on every button press, whether or not a video could be shown.
        Parameter[] x = {
            new Parameter("type", "offline_coin"),
            new Parameter("status", 1),
            new Parameter("current_day", GameManager.instance.Day)
        };
        Constant.LogFirebaseEvent("ads_script", x);

        GameManager.instance.popupUpdate.Check();
        ObdetecControl.LogEvent("Offline rewards", "100600");
    }
    void OnCompleteAds()
    {
        // Fifteen particles each get value/5, so their amounts add up to three times the value.
        // The credited amount is value*5; for a value of 100, the particles carry 300 in total
        // while MineCoin adds 500.
        for (int i = 0; i < 15; i++)
        {
            Transform particle = MyPool.SpawnObj("UI", "CoinEffectCollect", GameManager.instance.textView);
            particle.transform.position = transform.position;
            particle.GetComponent<CoinEffectCollect>().Init(GameManager.instance.coinIcon.transform.position, value / 5f);
        }
        Mission.MineCoin(value * 5f);
        gameObject.SetActive(false);
        iapView.SetActive(true);
        GameManager.instance.popupDailyReward.AutoActive();
        Constant.LogFirebaseEvent("Ads_MoreOfflineCoin");
        ObdetecControl.LogEvent("Offline login reward video rewarded", "100506");
    }
}
