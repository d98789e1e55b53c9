/*
 * Drives the boost and trial popups inside a fresh TestScene per test, through Tap calls, scene
 * time advanced by Run, and checks on object visibility, prefs read through Constant and the scene
 * log. Every test ends by asserting that the scene logged no errors. The tests cover the free
 * first coin boost and the video boosts after it, a coin boost expiring across a restart, the dog
 * and gun trials with their daily ad limit, the tutorial free gun, timed damage boosts that the
 * lose popup cuts short, and the ad and review test screens.
 */
using UnityEngine;
using Xunit;

public class BoostTests
{
    /// <summary>
    /// Reads activeSelf of an object under PopupTrial, so a path such as "btFree/handmap" reaches a
    /// nested child; a child under a hidden parent still counts as shown.
    /// </summary>
    static bool Shown(string part)
    {
        return Program.Find("PopupTrial/" + part).activeSelf;
    }

    [Fact]
    public void BoostPopupGivesTheFreeBoostFirstThenBoostsByVideo()
    {
        using (TestScene scene = new TestScene())
        {
            PopupBoost popup = TestScene.Get<PopupBoost>("PopupBoost");
            // Income is read before any boost so the check further down can show that the coin
            // boost doubles it, for example 5 before and 10 after.
            double income = GameManager.instance.GetCurrentIncome();
            scene.Tap("AdBoostController", "OnClick");
            // While the free boost is unused, opening the popup shows the tutorial hand and the
            // "Free boost" label.
            Assert.True(popup.hand.activeSelf);
            Assert.Equal("Free boost", popup.textBoost.text);
            // OnBack is tapped while the hand is up, and the popup stays open, so back does
            // nothing during the free-boost step.
            scene.Tap("PopupBoost", "OnBack");
            Assert.True(popup.gameObject.activeSelf);

            // The first boost is the free one, so no rewarded video is logged, yet the coin boost
            // starts.
            scene.Tap("AdBoostController", "OnVideoClick");
            Assert.False(scene.Logged("[ads] rewarded shown"));
            Assert.True(BoostManager.IsBoost(BoostManager.BoostType.COIN));
            Assert.True(Constant.GetBoolPref("freeboost", false));
            // Boost_Count counts boosts handed out, including the free one.
            Assert.Equal(1, Constant.GetIntPref("Boost_Count", 0));
            // Only the first activeItem is lit, one per boost taken.
            Assert.True(popup.activeItem[0].activeSelf && !popup.activeItem[1].activeSelf);
            Assert.False(popup.hand.activeSelf);
            Assert.Equal(2 * income, GameManager.instance.GetCurrentIncome());
            // With the coin boost running, a work2 action spawns the coin effect as the last child
            // three levels above the spawner.
            EventSpawner spawner = TestScene.Get<EventSpawner>();
            spawner.CallAction("work2");
            Assert.Equal("EffectWorkCoin1", Last(spawner.transform.parent.parent.parent).name);

            // Once the free boost is spent, the same button goes through a rewarded video.
            scene.Tap("AdBoostController", "OnVideoClick");
            Assert.True(scene.Logged("[ads] rewarded shown"));
            Assert.Equal(2, Constant.GetIntPref("Boost_Count", 0));
            Assert.True(popup.activeItem[1].activeSelf);
            // With the hand gone, OnBack now closes the popup.
            scene.Tap("PopupBoost", "OnBack");
            Assert.False(popup.gameObject.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }

    /// <summary>
    /// Takes the newest child; the parent needs at least one child, or the index becomes -1.
    /// </summary>
    static Transform Last(Transform parent)
    {
        return parent.GetChild(parent.childCount - 1);
    }

    [Fact]
    public void CoinBoostEndsByItselfAndOutlivesARestart()
    {
        using (TestScene scene = new TestScene())
        {
            scene.Tap("AdBoostController", "OnVideoClick");
            // Restarts the scene, so the coin boost must survive a restart.
            scene.Start();
            Assert.True(BoostManager.IsBoost(BoostManager.BoostType.COIN));
            // Leaves one second on the coin boost so that running 1.5 s passes its end.
            BoostManager._instance.timeLeft[(int)BoostManager.BoostType.COIN] = 1;
            scene.Run(1.5f);
            Assert.False(BoostManager.IsBoost(BoostManager.BoostType.COIN));
            // A default of -1 separates a stored 0 from a missing key, so this proves the count
            // was written back as 0.
            Assert.Equal(0, Constant.GetIntPref("Boost_Count", -1));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void TrialGivesTheFreeClaimOnceThenTheVideoTrial()
    {
        using (TestScene scene = new TestScene())
        {
            scene.Tap("PopupTrial", "OnDogClick");
            // The free dog claim is unused, so the dog view shows the free button and hides the
            // video trial and the gun view.
            Assert.True(Shown("dogView") && Shown("btFree") && !Shown("btTrial") && !Shown("gunView"));
            scene.Tap("PopupTrial", "OnFreeClick");
            Assert.True(BoostManager.IsBoost(BoostManager.BoostType.DOG));
            Assert.False(GameManager.instance.popupTrial.gameObject.activeSelf);

            // After the free claim, opening the dog trial again offers the video trial in its
            // place.
            scene.Tap("PopupTrial", "OnDogClick");
            Assert.True(Shown("btTrial") && !Shown("btFree"));
            scene.Tap("PopupTrial", "OnTrialClick");
            Assert.True(scene.Logged("ads_reward type=try_dog"));
            // BoostTimeDog reaches 2 because the free claim counts as well as the video trial.
            Assert.Equal(2, Constant.GetIntPref("BoostTimeDog", 0));
            // The free claim and the trial stack to two dog boost lengths; precision 0 compares
            // the values rounded to whole seconds.
            Assert.Equal(2 * BoostManager._instance.boostTime[0], BoostManager._instance.timeLeft[0], 0);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void VideoTrialStopsAtTheDailyLimitAndComesBackNextDay()
    {
        using (TestScene scene = new TestScene())
        {
            // The dog position's daily limit is used for the gun trial too.
            int limit = DALVEREX_BaseGameData.TypeADSPosition.TRY_DOG.GetLimitedAdsUse();
            // Marks the free gun as used, so only the video trial can appear.
            Constant.SetBoolPref("free_TAP_DAMAGE", true);
            scene.Tap("PopupTrial", "OnGunClick");
            // Fills the day's gun trials up to the limit; on the next open neither trial nor free
            // button shows.
            Constant.SetIntPref("BoostTimeGun", limit);
            scene.Tap("PopupTrial", "OnGunClick");
            Assert.True(Shown("gunView") && !Shown("btTrial") && !Shown("btFree"));
            // Day%28+1 always differs from today's day of the month and lies in 1..28 (the 28th
            // gives 1, the 5th gives 6), so the saved ad day looks like another day and the count
            // resets.
            Constant.SetIntPref("saveAdsDayTAP_DAMAGE", System.DateTime.Now.Day % 28 + 1);
            scene.Tap("PopupTrial", "OnGunClick");
            Assert.True(Shown("btTrial"));
            Assert.Equal(0, Constant.GetIntPref("BoostTimeGun", -1));

            scene.Tap("PopupTrial", "OnBuyClick");
            Assert.True(scene.Logged("auto_pack $2.99: payment declined"));
            Assert.Equal(0, GameManager.instance.gunPackLevel);
            scene.Tap("PopupTrial", "OnStarterClick");
            // The starter view replaces the gun view and hides both trial buttons.
            Assert.True(Shown("starterView") && !Shown("gunView") && !Shown("btTrial") && !Shown("btFree"));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void TutorialFreeGunBlocksBackThenStartsTheMonster()
    {
        using (TestScene scene = new TestScene())
        {
            scene.Tap("PopupTrial", "OnGunClickFree");
            // The tutorial free gun shows a pointing hand on the free button.
            Assert.True(Shown("btFree/handmap"));
            // During this tutorial step, OnBack and OnBuyClick are both ignored: the popup stays
            // open and nothing reaches the store.
            scene.Tap("PopupTrial", "OnBack");
            scene.Tap("PopupTrial", "OnBuyClick");
            Assert.True(GameManager.instance.popupTrial.gameObject.activeSelf);
            Assert.False(scene.Logged("[store]"));
            scene.Tap("PopupTrial", "OnFreeClick");
            Assert.True(BoostManager.IsBoost(BoostManager.BoostType.AUTO_TAP));
            // Claiming the tutorial gun starts the monster event.
            Assert.NotNull(GameManager.instance.MonsterEvent);
            Assert.False(GameManager.instance.popupTrial.gameObject.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void DamageBoostsRunTheirTimeAndTheLosePopupEndsThem()
    {
        using (TestScene scene = new TestScene())
        {
            BoostManager boost = BoostManager._instance;
            // Runs the auto-tap gun and a 5 s chicken side by side; the timing checks bracket
            // their ends.
            boost.AddBoost(BoostManager.BoostType.AUTO_TAP);
            boost.StartChicken(5);
            scene.Run(0.1f);
            Assert.True(boost.gun.activeSelf && boost.chicken.activeSelf);
            // At 5.1 s the chicken is gone while the gun still runs.
            scene.Run(5);
            Assert.False(boost.chicken.activeSelf);
            Assert.True(boost.gun.activeSelf);
            // At 31.1 s auto-tap has ended, so its length lies between 5.1 s and 31.1 s.
            scene.Run(26);
            Assert.False(BoostManager.IsBoost(BoostManager.BoostType.AUTO_TAP));
            Assert.False(boost.gun.activeSelf);

            boost.AddBoost(BoostManager.BoostType.DOG);
            boost.AddBoost(BoostManager.BoostType.COIN);
            boost.StartChicken(5);
            // The lose popup, opened with "3", ends the dog and the chicken but leaves the coin
            // boost running.
            scene.Tap("PopupLose", "Init", "3");
            Assert.False(BoostManager.IsBoost(BoostManager.BoostType.DOG));
            Assert.False(boost.dog.activeSelf || boost.chicken.activeSelf);
            Assert.True(BoostManager.IsBoost(BoostManager.BoostType.COIN));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void AdTestScreenShowsOnlyALoadedInterstitialAndReviewTestShowsItsResult()
    {
        using (TestScene scene = new TestScene())
        {
            scene.Tap("Testad", "LoadAd");
            scene.Tap("Testad", "ShowAd");
            Assert.True(scene.Logged("[ads] interstitial shown"));
            scene.Tap("Testad", "DeleteAd");
            // Clears the log so the earlier "interstitial shown" line can't satisfy the next
            // check.
            scene.Log.Clear();
            // After DeleteAd nothing is loaded, so ShowAd shows nothing until LoadAd runs again.
            scene.Tap("Testad", "ShowAd");
            Assert.False(scene.Logged("[ads] interstitial shown"));
            scene.Tap("Testad", "LoadAd");
            scene.Tap("Testad", "ShowAd");
            Assert.True(scene.Logged("[ads] interstitial shown"));

            scene.Tap("RateTest", "RateButtonClicked");
            // The review request answers false, and the rate test screen prints that result.
            Assert.Equal("Result: False", TestScene.Text("RateTest/InfoText"));
            Assert.Empty(scene.Errors());
        }
    }
}
