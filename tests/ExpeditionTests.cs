/*
 * Tests the expedition screen: offers in slots that open with unlocked mines, a detail view where
 * guardians are chosen, the running expedition and its payout, paid or ad refreshes, the badge and
 * reward rolls. State lives in prefs read through Constant. Most facts set up a case by writing
 * prefs such as expedition_time, expedition_status, expedition_start or expedition_data, open the
 * view with Open, and check both the widgets and the prefs written back. Guard hires a guardian
 * into a given room, and Rows returns the guardian picker's rows. Times are local DateTime
 * strings, which MinutesTo turns into minutes from now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using EXP = ExpeditionItem.EXPEDITION_TYPE;

public class ExpeditionTests
{
    /// <summary>
    /// The tests pass -1 for a free guardian and a cell index for one at work, which the detail
    /// view treats differently.
    /// </summary>
    static ManagerData Guard(ManagerData.TYPE type, int star, int room)
    {
        ManagerData m = new ManagerData(type, star);
        m.roomIndex = room;
        GameData.GetInstance().AddaManager(m);
        return m;
    }

    static ExpeditionView Open(TestScene scene)
    {
        // Opening goes through a tap on Init, so each later Open reads the offers again from prefs
        // and the clock.
        scene.Tap("ExpeditionView", "Init");
        return ExpeditionView.instance;
    }

    static BtManagerExpedition[] Rows()
    {
        return ExpeditionView.instance.popupManagerEx.grid.GetComponentsInChildren<BtManagerExpedition>();
    }

    static double MinutesTo(string pref)
    {
        // Parses with Convert.ToDateTime in the current culture, matching prefs written with
        // DateTime.ToString; a time in the past gives a negative result.
        return (Convert.ToDateTime(Constant.GetStringPref(pref, "")) - DateTime.Now).TotalMinutes;
    }

    [Fact]
    public void OffersGoToUnlockedSlotsAndStayForTwoHours()
    {
        using (TestScene scene = new TestScene())
        {
            // With mine 1 unlocked, slots 0 and 1 get offers and slot 2 stays locked. The locked
            // slot is saved as an empty string, which the default "x" tells apart from a missing
            // pref.
            Constant.SetBoolPref("mine_unlock1", true);
            ExpeditionItem[] items = Open(scene).listItems;
            Assert.True(items[0].detailView.activeSelf && items[1].detailView.activeSelf);
            Assert.True(items[2].lockView.activeSelf);
            Assert.Equal(items[1].data.ToJson(), Constant.GetStringPref("expedition1", ""));
            Assert.Equal("", Constant.GetStringPref("expedition2", "x"));
            // Offers last two hours, so expedition_time lies 119 to 120 minutes ahead and the
            // clock starts at "1:59:".
            Assert.InRange(MinutesTo("expedition_time"), 119, 120);
            Assert.StartsWith("1:59:", ExpeditionView.instance.textTime.text);

            // Within the 2 hours the saved offers come back (slot 0 never rolls an epic); a slot
            // unlocked meanwhile gets an offer that is kept as well.
            Constant.SetStringPref("expedition0", new ExpeditionData(EXP.EPIC).ToJson());
            Constant.SetBoolPref("mine_unlock2", true);
            Open(scene);
            Assert.Equal("Epic Expedition", items[0].textTitle.text);
            string third = Constant.GetStringPref("expedition2", "");
            Assert.NotEqual("", third);
            // A second Open keeps slot 2's new offer instead of rolling a new one.
            Open(scene);
            Assert.Equal(third, items[2].data.ToJson());

            // Once expedition_time has passed, Open rolls new offers and saves them, so the forced
            // epic in slot 0 is gone.
            Constant.SetStringPref("expedition_time", DateTime.Now.AddSeconds(-1).ToString());
            Open(scene);
            Assert.NotEqual(EXP.EPIC, items[0].data.type);
            Assert.Equal(items[0].data.ToJson(), Constant.GetStringPref("expedition0", ""));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void DetailPicksFreeGuardiansSortedAndSumsTheirBonus()
    {
        using (TestScene scene = new TestScene())
        {
            // Cal is a free common 2-star and Eve an epic 4-star working in cell 3; a free rare
            // 3-star is hired as well.
            ManagerData cal = Guard(ManagerData.TYPE.COMMON, 2, -1);
            ManagerData eve = Guard(ManagerData.TYPE.EPIC, 4, 3);
            Guard(ManagerData.TYPE.RARE, 3, -1);
            ExpeditionItem item = Open(scene).listItems[0];
            scene.Tap("listItems0", "OnClickDetail");
            ExpeditionDetail detail = ExpeditionView.instance.detailView;
            Assert.Equal(item.textTitle.text, detail.textTitle.text);
            // The detail shows the offer's timeLoad in whole hours, and all but one of its rewards
            // show the unknown mark without an icon.
            Assert.Equal(item.data.timeLoad / 3600 + "h", detail.textTime.text);
            ExpeditionReward[] rewards = detail.listReward.GetComponentsInChildren<ExpeditionReward>();
            Assert.Equal(item.data.listType.Length - 1, rewards.Count(r => r.unknown.activeSelf && !r.icon.gameObject.activeSelf));
            // Every guardian slot starts empty, and the total bonus text is blank.
            Assert.All(detail.listBt, b => Assert.Null(b.data));
            Assert.Equal("", detail.textTotalBonus.text);

            // The picker lists each guardian not yet chosen, including working ones, sorted from
            // the highest bonus: 50%, 35%, 15%. Picking the last row puts Cal in slot 0 with a 15%
            // total.
            detail.listBt[0].OnClick();
            Assert.Equal(new[] { "50%", "35%", "15%" }, Rows().Select(r => r.textBonus.text));
            Rows()[2].OnClick();
            Assert.Same(cal, detail.listBt[0].data);
            Assert.Equal("15%", detail.textTotalBonus.text);
            Assert.Same(GameManager.instance.buttonGray[6], detail.btBg1.sprite);

            // The chosen one is not offered again; a guardian at work asks first.
            detail.listBt[1].OnClick();
            Assert.DoesNotContain(Rows(), r => r.data == cal);
            Rows()[0].OnClick();
            // Eve works in cell 3, so picking her opens the confirm popup and leaves slot 1 empty
            // until Yes; after that the total is 15% + 50% = 65%.
            Assert.True(GameManager.instance.popupConfirm.gameObject.activeSelf && detail.listBt[1].data == null);
            GameManager.instance.popupConfirm.OnYesClick();
            Assert.Same(eve, detail.listBt[1].data);
            Assert.Equal("65%", detail.textTotalBonus.text);

            // Guardians hired since then take their sorted places among the free ones.
            Guard(ManagerData.TYPE.RARE, 2, -1);
            Guard(ManagerData.TYPE.EPIC, 5, -1);
            Guard(ManagerData.TYPE.RARE, 4, -1);
            detail.listBt[2].OnClick();
            // Six guardians are hired and two are chosen, so the third slot's picker has four
            // rows, still sorted from the highest bonus.
            scene.Run(0.1f);
            Assert.Equal(new[] { "75%", "40%", "35%", "30%" }, Rows().Select(r => r.textBonus.text));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void StartSendsTheGuardiansOutAndShowsTheRun()
    {
        using (TestScene scene = new TestScene())
        {
            ManagerData eve = Guard(ManagerData.TYPE.EPIC, 4, 3);
            ExpeditionView view = Open(scene);
            ExpeditionDetail detail = view.detailView;
            view.listItems[0].OnClickDetail();
            // Start with no guardian chosen does nothing, and expedition_status stays 0. Cancel
            // then closes both the detail and its background.
            detail.OnClickStart();
            Assert.Equal(0, Constant.GetIntPref("expedition_status", 0));
            detail.OnClickCancel();
            Assert.False(detail.gameObject.activeSelf || view.popupBg.activeSelf);

            view.listItems[0].OnClickDetail();
            detail.listBt[0].OnClick();
            Rows()[0].OnClick();
            GameManager.instance.popupConfirm.OnYesClick();
            // Starting with Eve takes effect within 1.1 s. Status becomes 1 and the offer is saved
            // as expedition_data. Eve leaves cell 3 for expedition 1, lastRoomIndex keeps 3, and
            // the saved roster shows it.
            detail.OnClickStart();
            scene.Run(1.1f);
            Assert.Equal(1, Constant.GetIntPref("expedition_status", 0));
            Assert.Equal(view.listItems[0].data.ToJson(), Constant.GetStringPref("expedition_data", ""));
            Assert.True(eve.expeditionIndex == 1 && eve.roomIndex == -1 && eve.lastRoomIndex == 3);
            Assert.Contains("\"expeditionIndex\":1", Constant.GetStringPref("manager_data", ""));
            Assert.True(!view.prepareView.activeSelf && view.processingView.gameObject.activeSelf);
            // The running view counts down from the offer's hours, so a 2-hour offer shows "1:59:"
            // just after the start, with Eve's 50% as the total.
            Assert.StartsWith((view.listItems[0].data.timeLoad / 3600 - 1) + ":59:", view.processingView.textTime.text);
            Assert.Equal("50%", view.processingView.textTotalBonus.text);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void RunningExpeditionShortensByAdThenPaysAndFreesTheGuardians()
    {
        using (TestScene scene = new TestScene())
        {
            ManagerData eve = Guard(ManagerData.TYPE.EPIC, 4, -1);
            // The run is built from prefs alone: Eve already in the expedition, status 1, a common
            // offer with two cash rewards, and expedition_start 50 minutes ahead.
            eve.SetInExpedition();
            GameData.GetInstance().SaveManager();
            ExpeditionData run = new ExpeditionData(EXP.COMMON);
            run.listType = new[] { ExpeditionData.REWARD_TYPE.CASH, ExpeditionData.REWARD_TYPE.CASH };
            Constant.SetIntPref("expedition_status", 1);
            Constant.SetStringPref("expedition_data", run.ToJson());
            Constant.SetStringPref("expedition_start", DateTime.Now.AddMinutes(50).ToString());
            ExpeditionProcessing processing = Open(scene).processingView;
            Assert.Same(eve, processing.listManager.GetComponentInChildren<BtManagerExpedition>().data);
            Assert.False(processing.btReward.activeSelf);

            // Each ad shortens the run: one ad leaves less than 20 minutes, shown as "0:19:", and
            // a second shows "Done" and the reward button.
            processing.OnClickAds();
            scene.Run(1.1f);
            Assert.StartsWith("0:19:", processing.textTime.text);
            processing.OnClickAds();
            scene.Run(1.1f);
            Assert.Equal("Done", processing.textTime.text);
            Assert.True(processing.btReward.activeSelf);

            int cash = VangManager.GetInstance().TotalTien;
            // Each cash reward pays (int)(3 * 1.5f) = 4, so two pay 8. Collecting also opens the
            // chest popup, sets Eve's expeditionIndex to 0, resets status to 0 and starts a new
            // two-hour offer period.
            processing.OnGetReward();
            Assert.True(GameManager.instance.popupChestOpen.gameObject.activeSelf);
            Assert.Equal(cash + 2 * (int)(3 * 1.5f), VangManager.GetInstance().TotalTien);
            Assert.Equal(0, eve.expeditionIndex);
            Assert.Equal(0, Constant.GetIntPref("expedition_status", 1));
            Assert.InRange(MinutesTo("expedition_time"), 119, 120);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void RefreshCostsOneCashPerStartedFiveMinutesOrAnAd()
    {
        using (TestScene scene = new TestScene())
        {
            // With offers expiring in 11 minutes, the refresh costs 3 cash, one for each started
            // five minutes: 0–5, 5–10 and 10–11.
            Constant.SetStringPref("expedition_time", DateTime.Now.AddMinutes(11).ToString());
            ExpeditionView view = Open(scene);
            view.OnRefreshClick();
            Assert.True(view.resetView.activeSelf);
            Assert.Equal("3", view.textPriceRefresh.text);
            // With only 2 cash the purchase fails: nothing is taken, the reset view stays open and
            // the expiry is unchanged.
            VangManager.GetInstance().TotalTien = 2;
            view.OnFinishNow();
            Assert.True(view.resetView.activeSelf);
            Assert.Equal(2, VangManager.GetInstance().TotalTien);
            Assert.InRange(MinutesTo("expedition_time"), 10, 11);

            // With 5 cash it takes 3, leaving 2, closes the view and starts a fresh two-hour
            // period.
            VangManager.GetInstance().TotalTien = 5;
            view.OnFinishNow();
            Assert.Equal(2, VangManager.GetInstance().TotalTien);
            Assert.False(view.resetView.activeSelf);
            Assert.InRange(MinutesTo("expedition_time"), 119, 120);

            ExpeditionData before = view.listItems[0].data;
            // The ad path replaces slot 0's data object within 1.1 s and saves the new offer as
            // expedition0.
            view.OnRefreshClick();
            view.OnRefreshAds();
            scene.Run(1.1f);
            Assert.NotSame(before, view.listItems[0].data);
            Assert.Equal(view.listItems[0].data.ToJson(), Constant.GetStringPref("expedition0", ""));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void BadgeShowsWhenTheScreenHasSomethingToDo()
    {
        using (TestScene scene = new TestScene())
        {
            // Each change below is followed by 1.1 s of Run before the badge is checked.
            ExpeditionNoti noti = TestScene.Get<ExpeditionNoti>();
            scene.Run(1.1f);
            Assert.False(noti.noty.activeSelf);
            // Setting room_level4 to 1 turns on both noty and noty1. A running expedition with
            // time left hides noty, and an ended one shows it again.
            Constant.SetIntPref("room_level4", 1);
            scene.Run(1.1f);
            Assert.True(noti.noty.activeSelf && noti.noty1.activeSelf);
            Constant.SetIntPref("expedition_status", 1);
            Constant.SetStringPref("expedition_start", DateTime.Now.AddMinutes(5).ToString());
            scene.Run(1.1f);
            Assert.False(noti.noty.activeSelf);
            Constant.SetStringPref("expedition_start", DateTime.Now.AddSeconds(-1).ToString());
            scene.Run(1.1f);
            Assert.True(noti.noty.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void MedalsHaveAFloorAndCardsReachEveryRarity()
    {
        using (TestScene scene = new TestScene())
        {
            // A medal reward rolled with argument 50 is at least 5, and its int value is the
            // double times 1.5 truncated, so 5.0 gives 7.
            ExpeditionData d = new ExpeditionData(EXP.EPIC);
            d.listType = new[] { ExpeditionData.REWARD_TYPE.MEDAL };
            ChestItem medal = d.GetListReward(50)[0];
            Assert.True(medal.doubleValue >= 5);
            Assert.Equal((int)(medal.doubleValue * 1.5f), medal.intlValue);

            d.listType = new[] { ExpeditionData.REWARD_TYPE.CARD };
            // Three thousand card rolls must produce exactly the common, rare and epic type
            // numbers, no more and no fewer.
            HashSet<int> cards = new HashSet<int>(Enumerable.Range(0, 3000).Select(_ => d.GetListReward(0)[0].intlValue));
            Assert.Equal(new[] { (int)ManagerData.TYPE.COMMON, (int)ManagerData.TYPE.RARE, (int)ManagerData.TYPE.EPIC }, cards.OrderBy(v => v));
        }
    }
}
