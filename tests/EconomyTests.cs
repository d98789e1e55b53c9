/*
 * Tests the mine economy through TestScene, whose Tap calls a named object's handler, Run advances
 * time and Start starts the scene again. Each fact opens its own scene in a using block and sets
 * coins and levels through VangManager and RoomController. It then acts through taps or direct
 * calls and checks coins, levels, prefs, texts and popups against the DALVEREX_FormulaSystem
 * values aliased as F. Room fetches a cell's controller by path, and Away backdates the saved quit
 * time so the next Start sees an absence. Most facts end by requiring that no errors were logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using F = DALVEREX_FormulaSystem;

public class EconomyTests
{
    /// <summary>
    /// Paths are object paths in the scene: "listRoom0" is cell 0 of the first mine, and
    /// "listMine1/listRoom0" is cell 16, as the unlock test checks through F.UnlockPrice(16) and
    /// IsUnlock(16).
    /// </summary>
    static RoomController Room(string path)
    {
        return TestScene.Get<RoomController>(path);
    }

    [Fact]
    public void UpgradeTapPaysForTheStepAndRaisesProduction()
    {
        using (TestScene scene = new TestScene())
        {
            // Switching the upgrade type shows "x10", and the next tap raises cell 0 from level 1
            // to 11 and charges exactly F.UpgradePrice(0, 1, 10).
            scene.Tap("GameManager", "OnChangeUpgradeTypeClick");
            Assert.Equal("x10", TestScene.Text("textUpgradeType"));
            VangManager.GetInstance().TotalVang = 1000;
            RoomController room = Room("listRoom0");
            double production = room.GetCurrentProduction();
            room.OnUpgradeRoom();
            Assert.Equal(11, RoomController.GetLevel(0));
            Assert.Equal(1000 - F.UpgradePrice(0, 1, 10), VangManager.GetInstance().TotalVang, 6);
            Assert.True(room.GetCurrentProduction() > production);
            // From level 95 the ten-step upgrade stops at 99 instead of reaching 105; the promote
            // test shows that a tap at 99 opens the promote popup.
            RoomController.SetLevel(0, 95);
            room.OnUpgradeRoom();
            Assert.Equal(99, RoomController.GetLevel(0));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void TooFewCoinsOrAnOutOfOrderCellPaysNothing()
    {
        using (TestScene scene = new TestScene())
        {
            // With only 1 coin, neither the upgrade of cell 0 nor the unlock of cell 1 goes
            // through, and the coin total stays exactly 1.0.
            VangManager.GetInstance().TotalVang = 1;
            Room("listRoom0").OnUpgradeRoom();
            Room("listRoom1").OnUnlockClick();
            Assert.Equal(1, RoomController.GetLevel(0));
            Assert.False(RoomController.IsUnlock(1));
            Assert.Equal(1.0, VangManager.GetInstance().TotalVang);
            Assert.True(scene.Logged("[message] Not enough money"));
            // Even with coins to spare, cell 3 is refused while cell 2 is still locked, and moving
            // to mine 1 is refused while the first mine's last cell is locked; each refusal logs
            // its own message.
            VangManager.GetInstance().TotalVang = 1e9;
            Room("listRoom3").OnUnlockClick();
            GameManager.instance.OnChangeMine(1);
            Assert.False(RoomController.IsUnlock(3));
            Assert.Equal(0, GameManager.CurrentMineIndex);
            Assert.True(scene.Logged("[message] Unlock the cell before this one first"));
            Assert.True(scene.Logged("[message] Unlock the last cell of the previous mine first"));
            // At F.MAX_LEVEL the upgrade tap takes no coins and only logs the max-level message.
            RoomController.SetLevel(0, F.MAX_LEVEL);
            Room("listRoom0").OnUpgradeRoom();
            Assert.Equal(1e9, VangManager.GetInstance().TotalVang);
            Assert.True(scene.Logged("[message] This cell is at max level"));
        }
    }

    [Fact]
    public void UnlocksAndBalancesLastAfterARestart()
    {
        using (TestScene scene = new TestScene())
        {
            // Cash (TotalTien) and medals (TotalHuyChuong) are checked after the restart against
            // textCash and textMedal.
            VangManager.GetInstance().TotalTien = 7;
            VangManager.GetInstance().TotalHuyChuong = 12;
            VangManager.GetInstance().TotalVang = 1000;
            scene.Tap("listRoom1", "OnUnlockClick");
            Assert.True(RoomController.IsUnlock(1));
            // The check allows up to 10 coins above 1000 - F.UnlockPrice(1) rather than requiring
            // the exact remainder.
            Assert.True(VangManager.GetInstance().TotalVang <= 1000 - F.UnlockPrice(1) + 10);
            // Level 1 on cells 2 to 15 opens the rest of the first mine, which the unlock of mine
            // 1 requires; coins are then set to cell 16's unlock price plus 500.
            for (int i = 2; i < 16; i++) RoomController.SetLevel(i, 1);
            VangManager.GetInstance().TotalVang = F.UnlockPrice(16) + 500;
            Room("listMine1/listRoom0").OnUnlockClick();
            // Unlocking the first cell of mine 1 also stores the mine_unlock1 pref.
            Assert.True(Constant.GetBoolPref("mine_unlock1", false));
            double coins = VangManager.GetInstance().TotalVang;
            // After Start, the unlocks, the coin total to six digits with its formatted text, and
            // the cash and medal counts must all come back.
            scene.Start();
            Assert.True(RoomController.IsUnlock(1) && RoomController.IsUnlock(16));
            Assert.Equal(coins, VangManager.GetInstance().TotalVang, 6);
            Assert.Equal(Constant.ToDoubleString(coins), TestScene.Text("textCoin"));
            Assert.Equal("7", TestScene.Text("textCash"));
            Assert.Equal("12", TestScene.Text("textMedal"));
            GameManager.instance.OnChangeMine(1);
            Assert.Equal(1, GameManager.CurrentMineIndex);
            // In mine 1 only cell 16 is open, at level 1, so the mine's income equals that one
            // cell's F.RoomIncome(16, 1).
            Assert.Equal(F.RoomIncome(16, 1), GameManager.instance.GetCurrentIncome());
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void PromoteShowsTheNextStarTierAndUpgrades()
    {
        using (TestScene scene = new TestScene())
        {
            // Cells 1 to 20 are opened at level 1, and cell 20, the fifth cell of mine 1, is
            // raised to 99, where an upgrade tap opens the promote popup instead of upgrading.
            for (int i = 1; i <= 20; i++) RoomController.SetLevel(i, 1);
            RoomController.SetLevel(20, 99);
            GameManager.instance.OnChangeMine(1);
            VangManager.GetInstance().TotalVang = 1e15;
            scene.Tap("listMine1/listRoom4", "OnUpgradeRoom");
            PopupPromote popup = GameManager.instance.popupPromote;
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(99, RoomController.GetLevel(20));
            // The popup numbers mine and cell from one, so cell 20, index 4 in mine 1, shows as
            // "Mine 2 - Cell 5". The level shown is the one the promotion reaches, 100.
            Assert.Equal("Mine 2 - Cell 5", popup.cellTitle.text);
            Assert.Equal("Level 100", popup.textLevel.text);
            Assert.Equal("+231", popup.cellPrisonerBunos.text);
            Assert.Equal("+102%", popup.cellProductionBonus.text);
            // The price shown is F.PromotePrice(20, 99), the same amount that OnUpgrade later
            // takes.
            Assert.Equal(Constant.ToDoubleString(F.PromotePrice(20, 99)), popup.textPrice.text);
            Assert.Equal(new Vector2(0, 23), popup.tileStar.rectTransform.sizeDelta);
            double coins = VangManager.GetInstance().TotalVang;
            // The payment happens only in OnUpgrade: the level becomes 100, the promote price
            // leaves the coins, and the popup closes.
            popup.OnUpgrade();
            Assert.Equal(100, RoomController.GetLevel(20));
            Assert.Equal(coins - F.PromotePrice(20, 99), VangManager.GetInstance().TotalVang, 0);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }

    /// <summary>
    /// Writes quit_time as UTC ticks the given number of seconds in the past, so the next Start
    /// sees an absence of that length.
    /// </summary>
    static void Away(double seconds)
    {
        Constant.SetStringPref("quit_time", DateTime.UtcNow.AddSeconds(-seconds).Ticks.ToString());
    }

    [Fact]
    public void OfflineEarningsPayOnceByBackOrFiveTimesByVideo()
    {
        using (TestScene scene = new TestScene(internet: true))
        {
            RoomController.SetLevel(1, 4);
            Constant.SetBoolPref("monster_tut", true);
            // The absence is three hours, but the time shown is capped at "2:00:00", and the value
            // is both cells' F.RoomIncome times GameManager.OFFLINE_MAX.
            Away(3 * 3600);
            scene.Start();
            PopupOffline popup = GameManager.instance.popupOffline;
            double value = (F.RoomIncome(0, 1) + F.RoomIncome(1, 4)) * GameManager.OFFLINE_MAX;
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal("2:00:00", popup.textTime.text);
            Assert.Equal(Constant.ToDoubleString(value), popup.textValue.text);
            double coins = VangManager.GetInstance().TotalVang;
            // OnBack pays the value once and closes the popup; half a second later the daily
            // reward popup opens.
            popup.OnBack();
            Assert.Equal(coins + value, VangManager.GetInstance().TotalVang, 3);
            Assert.False(popup.gameObject.activeSelf);
            scene.Run(0.5f);
            Assert.True(GameManager.instance.popupDailyReward.gameObject.activeSelf);

            // Ten minutes away shows a time starting "0:10:0", and OnX3Reward, despite its name,
            // pays five times those earnings.
            Away(600);
            scene.Start();
            coins = VangManager.GetInstance().TotalVang;
            popup = GameManager.instance.popupOffline;
            Assert.StartsWith("0:10:0", popup.textTime.text);
            scene.Tap("PopupOffline", "OnX3Reward");
            // The range divides value by 7200, the seconds in the "2:00:00" cap, to get a
            // per-second rate, and it allows 599 to 605 seconds of absence. With value 7200 the
            // gain must lie between 2995 and 3025.
            Assert.InRange(VangManager.GetInstance().TotalVang - coins, 5 * 599 * value / 7200, 5 * 605 * value / 7200);
            Assert.False(popup.gameObject.activeSelf);

            // Thirty seconds away is too short for the offline popup to appear.
            Away(30);
            scene.Start();
            Assert.False(GameManager.instance.popupOffline.gameObject.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void GuardianGainsExpOfflineAndOnlineThenLevelsUp()
    {
        using (TestScene scene = new TestScene())
        {
            // A common one-star guardian is placed in cell 0 before the absence and the restart.
            ManagerData m = new ManagerData(ManagerData.TYPE.COMMON, 1);
            m.roomIndex = 0;
            GameData.GetInstance().AddaManager(m);
            Away(600);
            scene.Start();
            // After Start the guardian is fetched again from the roster rather than reusing the
            // one that was hired. Ten minutes away leave its exp exactly at expMax, and within 0.1
            // s cell 0 shows the level-up button.
            m = GameData.GetInstance().listManagerData.listManager[0];
            Assert.Equal(m.expMax, m.exp);
            scene.Run(0.1f);
            Assert.True(TestScene.Get<RoomUI>("listRoom0/roomUI").btLevelUp.activeSelf);
            int hp = m.GetHealth(), control = m.GetControl();
            // Levelling up sets level 2, raises health and control, and hides the button again.
            scene.Tap("listRoom0", "OnLevelUpClick");
            Assert.Equal(2, m.level);
            Assert.True(m.GetHealth() > hp && m.GetControl() > control);
            Assert.False(TestScene.Get<RoomUI>("listRoom0/roomUI").btLevelUp.activeSelf);
            float exp = m.exp;
            scene.Run(2);
            // While online the guardian gains about EXP_GAIN[0] per second, so over two seconds
            // the gain must fall between 1.8 and 2.2 times that rate.
            Assert.InRange(m.exp - exp, 1.8f * CardSetting.EXP_GAIN[0], 2.2f * CardSetting.EXP_GAIN[0]);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void MineListMovesMinersWorkAndTextsReturnToThePool()
    {
        using (TestScene scene = new TestScene())
        {
            Mine mine = GameManager.instance.listMine[0];
            // MoveToRoomIndex sets the mine's focusRoom; calling it on mine 1's list leaves the
            // current mine index at 0.
            mine.MoveToRoomIndex(3);
            Assert.Equal(3, mine.focusRoom);
            GameManager.instance.listMine[1].MoveToRoomIndex(2);
            Assert.Equal(0, GameManager.CurrentMineIndex);

            // Samples the animator state of cell 0's worker and exploder every quarter second for
            // 25 seconds; Superset requires each listed state, such as "exploder khoan", to show
            // up at least once.
            HashSet<string> seen = new HashSet<string>();
            for (int i = 0; i < 100; i++)
            {
                scene.Run(0.25f);
                foreach (string m in new[] { "worker", "exploder" }) seen.Add(m + " " + TestScene.Get<Animator>("listRoom0/" + m + "/anim").CurrentState);
            }
            Assert.Superset(new HashSet<string> { "worker move", "worker work", "worker bring", "exploder move", "exploder khoan" }, seen);

            Transform roomModel = Room("listRoom0").roomModel;
            // Animation events sent through CallAction add effects as the last children of
            // roomModel: "work1" adds EffectWork2 and "smoke" adds SmokeRun, in that order.
            scene.Tap("listRoom0/worker/anim", "CallAction", "work1");
            scene.Tap("listRoom0/exploder/anim", "CallAction", "smoke");
            Assert.Equal("EffectWork2", roomModel.GetChild(roomModel.childCount - 2).name);
            Assert.Equal("SmokeRun", roomModel.GetChild(roomModel.childCount - 1).name);

            // OnShowText places a TextDamage as the last child of textView; it is still active at
            // 0.9 s and has been deactivated by 1.1 s.
            GameManager.instance.OnShowText("12", Vector3.zero, Color.red);
            Transform text = GameManager.instance.textView.GetChild(GameManager.instance.textView.childCount - 1);
            Assert.Equal("12", text.GetComponent<TextDamage>().textDisplay.text);
            scene.Run(0.9f);
            Assert.True(text.gameObject.activeSelf);
            scene.Run(0.2f);
            Assert.False(text.gameObject.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }
}
