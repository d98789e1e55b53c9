/*
 * Covers the server clock, the login streak, the daily reward calendar, the guardian and chest
 * reward days, and the rate, update and confirm popups. Scene sets the tutorial prefs and then
 * calls Restart, so each test begins from a started scene with those prefs applied. Restart waits
 * until TimeController's hasInternet agrees with whether GAME_HOSTS is set, and prefs changed
 * between restarts stand in for a saved game that is reloaded. CloseDayChest wins a given day's
 * monster so the tests can reach the popups that follow its chest.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

public class DailyTests
{
    /// <summary>A scene past the monster tutorial (online: with the server's time).</summary>
    static TestScene Scene(bool internet, bool monsterDone = true)
    {
        TestScene scene = new TestScene(internet);
        // monsterDone false keeps the daily reward locked, as the offline test checks.
        Constant.SetBoolPref("monster_tut", monsterDone);
        Constant.SetBoolPref("isTutUpgrade", true);
        Constant.SetBoolPref("manager_tut", true);
        // Restarts so the game starts with the tutorial prefs already in place.
        Restart(scene);
        return scene;
    }

    static void Restart(TestScene scene)
    {
        scene.Start();
        // Waits up to 200 rounds of 5 ms real sleep and 0.02 s of scene time (about 1 s real, 4 s
        // scene) for the online check to settle; it stops without failing if hasInternet never
        // agrees.
        for (int i = 0; i < 200 && TimeController.GetInstance().hasInternet != (Environment.GetEnvironmentVariable("GAME_HOSTS") != null); i++)
        {
            Thread.Sleep(5);
            scene.Run(0.02f);
        }
    }

    static bool On(string path)
    {
        // activeInHierarchy, so an object inside a hidden popup counts as off.
        return Program.Find(path).activeInHierarchy;
    }

    [Fact]
    public void ServerTimeRunsOnAndTellsTheDailyReward()
    {
        using (TestScene scene = Scene(true))
        {
            TimeController time = TimeController.GetInstance();
            Assert.True(time.hasInternet);
            // The server time agrees with the local clock within 5 s.
            Assert.InRange((time.GetCurrentTime() - DateTime.Now).TotalSeconds, -5, 5);
            DateTime before = time.GetCurrentTime();
            scene.Run(2);
            // Two seconds of scene time move the server clock on by 1.9 to 2.5 s.
            Assert.InRange((time.GetCurrentTime() - before).TotalSeconds, 1.9, 2.5);
            scene.Tap("PopupDailyReward", "Active");
            Assert.True(On("btCollect"));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void StreakCountsOncePerDayAndALongGapResetsItAndTheRewardCount()
    {
        using (TestScene scene = Scene(true))
        {
            // A save dated yesterday with a streak of 2: the first restart makes it 3, and the
            // second restart on the same day leaves it there.
            Constant.SetStringPref("saveDate", DateTime.Now.AddDays(-1).ToShortDateString());
            Constant.SetIntPref("continuous", 2);
            Restart(scene);
            Restart(scene);
            Assert.Equal(3, Constant.GetIntPref("continuous", 0));
            Assert.Equal(1, Constant.GetIntPref("firstDay", 0));
            Assert.False(TimeController.GetInstance().isFirstDay);
            // The save date is written back as today in the sortable "s" format.
            Assert.Equal(DateTime.Today.ToString("s"), Constant.GetStringPref("saveDate", ""));
            // That log line appears exactly once across both restarts.
            Assert.Single(scene.Log.FindAll(l => l.Contains("i0u80q")));
            // A five-day gap resets the streak to 0.
            Constant.SetStringPref("saveDate", DateTime.Now.AddDays(-5).ToShortDateString());
            Constant.SetIntPref("rewardCount", 2);
            Restart(scene);
            Assert.Equal(0, Constant.GetIntPref("continuous", -1));
            scene.Tap("PopupDailyReward", "Active");
            scene.Tap("PopupDailyReward", "OnCollect");
            // With the streak reset, a rewardCount of 2 becomes 1 after collecting.
            Assert.Equal(1, Constant.GetIntPref("rewardCount", 0));
            Assert.False(scene.Logged("f3czoy"));
        }
    }

    [Fact]
    public void DailyRewardPaysTheDayOnceThenCountsDownToMidnight()
    {
        using (TestScene scene = Scene(true))
        {
            // Before Active, neither the day list nor the collect button is on.
            Assert.False(On("listDayItem0") || On("btCollect"));
            scene.Tap("PopupDailyReward", "Active");
            Assert.True(On("PopupDailyReward/rewardView") && On("btCollect") && On("listDayItem0/today"));
            scene.Tap("PopupDailyReward", "OnCollect");
            Assert.False(On("PopupDailyReward/rewardView"));
            // Collecting closes the reward view, but the 10 cash for the first day arrives only
            // after 1 s of scene time.
            Assert.Equal(0, VangManager.GetInstance().TotalTien);
            scene.Run(1);
            Assert.Equal(10, VangManager.GetInstance().TotalTien);
            scene.Tap("PopupDailyReward", "Active");
            // The first day now shows as claimed, the next one as today, and only the close button
            // is offered.
            Assert.True(On("listDayItem0/claimed") && On("listDayItem1/today"));
            Assert.False(On("btCollect"));
            Assert.True(On("btClose"));
            scene.Run(1.1f);
            string text = TestScene.Text("textCountDown");
            Assert.StartsWith("Next reward in ", text);
            // 15 is the length of "Next reward in "; the rest parses as a TimeSpan within 3 s of
            // the time to midnight.
            TimeSpan left = TimeSpan.Parse(text.Substring(15));
            Assert.InRange((left - TimeController.GetInstance().GetNextDayTime()).TotalSeconds, -3, 3);
            // A restart on the same day doesn't offer the reward again.
            Restart(scene);
            scene.Tap("PopupDailyReward", "Active");
            Assert.False(On("btCollect"));
            // Moving the last claim back a day, in the culture's default date format, makes the
            // second day collectable.
            Constant.SetStringPref("rewardData", TimeController.GetInstance().GetCurrentTime().AddDays(-1).ToString());
            Restart(scene);
            scene.Tap("PopupDailyReward", "Active");
            Assert.True(On("btCollect") && On("listDayItem1/today"));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void GuardianDaysJoinTheRosterAndChestDaysPayAThousandSecondsOfIncome()
    {
        using (TestScene scene = Scene(true))
        {
            foreach (int day in new[] { 3, 7, 11, 14 })
            {
                // Jumps to the given calendar day and clears the last claim so that day can be
                // collected.
                Constant.SetIntPref("rewardDay", day);
                Constant.SetStringPref("rewardData", "");
                Restart(scene);
                int roster = GameData.GetInstance().listManagerData.listManager.Count;
                double coins = VangManager.GetInstance().TotalVang;
                double income = 0;
                // Sums offline income per second over all mines, for the chest-day check.
                foreach (Mine mine in GameManager.instance.listMine) income += mine.GetVangPerSecondOffline();
                scene.Tap("PopupDailyReward", "Active");
                scene.Tap("PopupDailyReward", "OnCollect");
                if (day < 10)
                {
                    ManagerData joined = GameData.GetInstance().listManagerData.listManager[roster];
                    // Day 3 adds a rare guardian and day 7 an epic one at the end of the roster,
                    // and its detail popup opens.
                    Assert.Equal(day == 3 ? ManagerData.TYPE.RARE : ManagerData.TYPE.EPIC, joined.type);
                    Assert.True(On("PopupManagerDetail"));
                    Assert.Equal(joined.name, TestScene.Text("PopupManagerDetail/textName"));
                }
                else
                {
                    Assert.True(On("PopupOpenChest"));
                    // Chest days pay 1000 seconds of income, with 1 coin of slack; for example, 2
                    // per second gives 2000 to 2001.
                    Assert.InRange(VangManager.GetInstance().TotalVang - coins, 1000 * income, 1000 * income + 1);
                }
            }
            // Collecting day 14 wraps rewardDay back to 1.
            Assert.Equal(1, Constant.GetIntPref("rewardDay", 0));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void WithoutInternetOrBeforeTheMonsterNothingOpens()
    {
        using (TestScene scene = Scene(false))
        {
            scene.Tap("PopupDailyReward", "Active");
            // Offline, Active only shows the no-internet message.
            Assert.True(scene.Logged("[message] " + CustomLocalization.Get("no_internet")));
            Assert.False(On("PopupDailyReward/rewardView"));
        }
        using (TestScene scene = Scene(true, false))
        {
            scene.Tap("PopupDailyReward", "Active");
            // Online but before the monster tutorial, it shows the unlock-later message.
            Assert.True(scene.Logged("[message] " + CustomLocalization.Get("unlock_later")));
            Assert.False(On("PopupDailyReward/rewardView"));
        }
    }

    /// <summary>Wins the day's monster on that day and closes its chest.</summary>
    static void CloseDayChest(TestScene scene, int day)
    {
        // The Day pref picks which day's monster runs.
        Constant.SetIntPref("Day", day);
        GameManager.instance.StartMonsterEvent();
        GameManager.instance.MonsterEvent.enemy.hp = 0;
        // Setting the enemy's hp to 0 and running 0.1 s lets the win be processed so its chest
        // opens.
        scene.Run(0.1f);
        scene.Tap("PopupOpenChest", "OnClose");
    }

    [Fact]
    public void RateFollowsTheDaySixChestAndEachAnswerClosesIt()
    {
        using (TestScene scene = Scene(false))
        {
            CloseDayChest(scene, 6);
            // Closing the day-6 chest opens the rate popup.
            Assert.True(On("PopupRate"));
            // Opens a confirm popup with no callbacks, so the later back tap has something to
            // close.
            GameManager.instance.popupConfirm.Init("t", "m", null, null);
            scene.Tap("PopupRate", "Active");
            // Active alone opens no store page.
            Assert.False(scene.Logged("OpenURL"));
            scene.Tap("PopupRate", "FiveStars");
            Assert.False(On("PopupRate"));
            // Five stars closes the popup and opens the store page.
            Assert.True(scene.Logged("OpenURL market://details?id="));
            // With the rate popup gone, back closes the confirm popup.
            scene.Tap("GameManager", "OnBack");
            Assert.False(On("PopupConfirm"));
            CloseDayChest(scene, 11);
            // Once rated, the day-11 chest no longer brings up the rate popup.
            Assert.False(On("PopupRate"));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void ThreeNotGoodsEndTheRatePromptAndBackOnlyCloses()
    {
        using (TestScene scene = Scene(false))
        {
            GameManager.instance.popupConfirm.Init("t", "m", null, null);
            for (int i = 0; i < 3; i++)
            {
                scene.Tap("PopupRate", "Active");
                // The first round closes with OnBack, the next two with NotGood.
                scene.Tap("PopupRate", i == 0 ? "OnBack" : "NotGood");
                Assert.False(On("PopupRate"));
            }
            // OnBack doesn't count toward ending the prompt, so after two NotGoods IsRate is still
            // false.
            Assert.False(PopupRate.IsRate());
            scene.Tap("GameManager", "OnBack");
            Assert.False(On("PopupConfirm"));
            scene.Tap("PopupRate", "Active");
            scene.Tap("PopupRate", "NotGood");
            // The third NotGood sets IsRate, and the day-16 chest then shows no rate popup.
            Assert.True(PopupRate.IsRate());
            CloseDayChest(scene, 16);
            Assert.False(On("PopupRate"));
        }
    }

    [Fact]
    public void UpdatePromptAfterTheOfflinePopupWhenTheRemoteVersionIsAbove55()
    {
        using (TestScene scene = Scene(false))
        {
            Assert.False(On("PopupUpdate"));
            // A remote version code of 56 is above 55, which turns the update prompt on.
            RemoteConfigController.GetInstance()._VersionCode = 56;
            try
            {
                // A quit time one hour ago, stored as UTC ticks, makes the restart show the
                // offline popup first.
                Constant.SetStringPref("quit_time", DateTime.UtcNow.AddHours(-1).Ticks.ToString());
                Restart(scene);
                Assert.True(On("PopupOffline"));
                Assert.False(On("PopupUpdate"));
                scene.Tap("PopupOffline", "OnBack");
                // The update prompt waits until the offline popup is closed.
                Assert.True(On("PopupUpdate"));
                scene.Tap("PopupUpdate", "OnUpdate");
                Assert.True(scene.Logged("OpenURL market://"));
                scene.Tap("PopupUpdate", "OnBack");
                Assert.False(On("PopupUpdate"));
            }
            finally
            {
                // Restored in finally so later code reading the same instance sees 55 even if an
                // assertion fails.
                RemoteConfigController.GetInstance()._VersionCode = 55;
            }
        }
    }

    [Fact]
    public void ConfirmClosesThenRunsTheChosenCallback()
    {
        using (TestScene scene = Scene(false))
        {
            PopupConfirm confirm = GameManager.instance.popupConfirm;
            string ran = "";
            foreach (string answer in new[] { "OnYesClick", "OnNoClick" })
            {
                // Each callback records whether the popup was still active, so "yesFalse" and
                // "noFalse" prove it closes before the callback runs.
                confirm.Init("Title", "Sure?", () => ran += "yes" + confirm.gameObject.activeSelf, () => ran += "no" + confirm.gameObject.activeSelf);
                Assert.Equal("Sure?", TestScene.Text("PopupConfirm/textMess"));
                scene.Tap("PopupConfirm", answer);
            }
            Assert.Equal("yesFalsenoFalse", ran);
            foreach (string answer in new[] { "OnYesClick", "OnNoClick" })
            {
                // Null callbacks are allowed, and either answer still closes the popup.
                confirm.Init("Title", "Sure?", null, null);
                scene.Tap("PopupConfirm", answer);
                Assert.False(On("PopupConfirm"));
            }
            Assert.Empty(scene.Errors());
        }
    }
}
