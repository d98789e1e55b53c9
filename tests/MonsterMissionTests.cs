/*
 * Exercises monster events, the day cycle, the lose popup and missions in a TestScene. Played ends
 * every tutorial and writes the day, day time and timed-event prefs, and only then calls Start.
 * Start must come last so the restarted game reads those prefs. The fight tests read state
 * straight off GameManager.instance and the MonsterEvent it holds; that event is null whenever no
 * monster is active. The last test also calls MissionData.GetDescription with no scene at all. CT
 * aliases the condition type enum.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using CT = DALVEREX_BaseGameData.ConditionType;

public class MonsterMissionTests
{
    /// <summary>A saved game past every tutorial on that day (its timed event done or not yet on), restarted.</summary>
    static TestScene Played(int day, int dayTime = 0, bool eventDone = false)
    {
        TestScene scene = new TestScene();
        scene.Tap("TutorialView", "EndAllTurorial");
        // event_day records the given day only when the event is marked done, and 0 otherwise.
        Constant.SetBoolPref("time_event", eventDone);
        Constant.SetIntPref("event_day", eventDone ? day : 0);
        Constant.SetIntPref("Day", day);
        Constant.SetIntPref("day_time", dayTime);
        scene.Start();
        return scene;
    }

    [Fact]
    public void MonsterFightsTakesTapsAndGunHitsThenDiesForTheKillMissions()
    {
        using (TestScene scene = Played(1))
        {
            // Rooms 1 to 3 are set to level 1. With them open, the event is expected in room 3,
            // with the mine focused on room 3 and the enemy parented to listRoom[4]'s model.
            for (int i = 1; i < 4; i++) RoomController.SetLevel(i, 1);
            GameManager gm = GameManager.instance;
            scene.Tap("GameManager", "StartMonsterEvent");
            scene.Tap("GameManager", "MoveToMonsterFight");
            MonsterEventData ev = gm.MonsterEvent;
            Enemy enemy = ev.enemy;
            Assert.Equal(3, ev.roomID);
            Assert.Equal(3, gm.listMine[0].focusRoom);
            Assert.Same(gm.listMine[0].listRoom[4].roomModel, enemy.transform.parent);
            Assert.Equal(15, enemy.hp);
            // Unlocking the room holding the monster is refused while the monster lives.
            scene.Tap("listRoom4", "OnUnlockClick");
            Assert.True(scene.Logged("[message] Defeat the monster first"));

            // Two taps before the 5-second run leave hp at 15, since taps do nothing until the
            // event can take damage. After the run, a damage text of "4" is shown and one tap
            // takes hp from 15 to 14. The health bar then reads 14/15, about 0.933, checked to 3
            // decimals.
            scene.Tap("listRoom4", "RoomClick");
            scene.Tap("listRoom4", "RoomClick");
            Assert.Equal(15, enemy.hp);
            scene.Run(5);
            Assert.True(ev.canTakeDamage && ev.hp < ev.hpMax);
            Assert.Equal("4", gm.textView.GetComponentInChildren<TextDamage>(true).textDisplay.text);
            scene.Tap("listRoom4", "RoomClick");
            Assert.Equal(14, enemy.hp);
            Assert.Equal(14f / 15, enemy.healthBar.fill.fillAmount, 3);

            // The AUTO_TAP boost must remove the remaining 14 hp within 4.5 s. Death is expected
            // to play the sound, hide the enemy, clear the event, set dayStatus to 1 and open the
            // chest popup. It also moves missions 4, 5 and 9 each to progress 1.
            BoostManager._instance.AddBoost(BoostManager.BoostType.AUTO_TAP);
            scene.Run(4.5f);
            Assert.Equal(0, enemy.hp);
            Assert.True(scene.Logged("[sound] mummy"));
            Assert.False(enemy.gameObject.activeSelf);
            Assert.Null(gm.MonsterEvent);
            Assert.Equal(1, gm.dayStatus);
            Assert.True(gm.popupChestOpen.gameObject.activeSelf);
            Assert.Equal(new double[] { 1, 1, 1 }, new[] { 4, 5, 9 }.Select(MissionData.GetProcess));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void DayRunsIntoTheNextAndTimedEventsWaitWhileBlocked()
    {
        // The game starts at day time 175 with the timed event already done, so no event appears
        // in the first second.
        using (TestScene scene = Played(1, 175, true))
        {
            GameManager gm = GameManager.instance;
            scene.Run(1);
            Assert.Null(gm.MonsterEvent);
            // Events are blocked, yet the next 5 s still roll into day 2: Day and MaxDay become 2
            // and the day message is logged. No event starts while blocked.
            gm.CanActiveEvent = false;
            scene.Run(5);
            Assert.Equal(2, gm.Day);
            Assert.Equal(2, Constant.GetIntPref("MaxDay", 0));
            Assert.True(scene.Logged("[message] Day 2"));
            Assert.Null(gm.MonsterEvent);

            // After ManualActiveEvent with argument 2, no event exists at 1.5 s, but one exists by
            // 2.5 s. event_day then becomes 2.
            scene.Tap("GameManager", "ManualActiveEvent", "2");
            scene.Run(1.5f);
            Assert.Null(gm.MonsterEvent);
            scene.Run(1);
            Assert.NotNull(gm.MonsterEvent);
            Assert.Equal(2, Constant.GetIntPref("event_day", 0));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void BrokenDefenceLosesTheDayAndBlocksEventsUntilBackOrShop()
    {
        using (TestScene scene = Played(7))
        {
            GameManager gm = GameManager.instance;
            PopupLose lose = gm.popupLose;
            // The DOG boost is expected to be consumed by the loss. One room tap, then 8 s without
            // fighting, lets the monster win on day 7.
            BoostManager._instance.AddBoost(BoostManager.BoostType.DOG);
            scene.Tap("GameManager", "StartMonsterEvent");
            Enemy enemy = gm.MonsterEvent.enemy;
            scene.Tap("listRoom1", "RoomClick");
            scene.Run(8);
            Assert.True(lose.gameObject.activeSelf);
            // The lose popup lists days 6 to 10, and only day 6's check is lit. The loss is logged
            // as status 0 for day 7 and sets dayStatus to -1. The enemy stays alive but hidden,
            // and events are blocked.
            Assert.Equal(new[] { "Day 6", "Day 7", "Day 8", "Day 9", "Day 10" }, lose.textDays.Select(t => t.text));
            Assert.Equal(new[] { true, false, false, false, false }, lose.checks.Select(c => c.activeSelf));
            Assert.True(scene.Logged("[analytics] day day_number=7 status=0"));
            Assert.Equal(-1, gm.dayStatus);
            Assert.False(BoostManager.IsBoost(BoostManager.BoostType.DOG));
            Assert.Null(gm.MonsterEvent);
            Assert.True(enemy.hp > 0 && !enemy.gameObject.activeSelf);
            Assert.False(gm.CanActiveEvent);

            scene.Tap("PopupLose", "Onback");
            Assert.False(lose.gameObject.activeSelf);
            // After Onback, events stay blocked at 9.5 s and are unblocked by 10.5 s.
            scene.Run(9.5f);
            Assert.False(gm.CanActiveEvent);
            scene.Run(1);
            Assert.True(gm.CanActiveEvent);

            // Init with 5 lights the first four of the five checks. OnShop closes the popup, opens
            // the shop on the CHEST tab and also lifts the block about 10 s later.
            scene.Tap("PopupLose", "Init", "5");
            Assert.Equal(new[] { true, true, true, true, false }, lose.checks.Select(c => c.activeSelf));
            scene.Tap("PopupLose", "OnShop");
            Assert.False(lose.gameObject.activeSelf);
            Assert.True(gm.popupShop.gameObject.activeSelf);
            Assert.Equal(BottomButton.TAB.CHEST, BottomButton.current.buttonType);
            scene.Run(10.5f);
            Assert.True(gm.CanActiveEvent);

            // A new event reuses the same Enemy object with full hp. With no taps for 8 s, this
            // second event neither shows the lose popup nor takes damage.
            scene.Tap("GameManager", "StartMonsterEvent");
            Assert.Same(enemy, gm.MonsterEvent.enemy);
            scene.Run(8);
            Assert.False(lose.gameObject.activeSelf);
            Assert.Equal(gm.MonsterEvent.hpMax, gm.MonsterEvent.hp);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void MissionPopupShowsProgressAndPaysACompleteMissionOnce()
    {
        using (TestScene scene = new TestScene())
        {
            PopupMission popup = GameManager.instance.popupMission;
            VangManager vang = VangManager.GetInstance();
            int cash = vang.TotalTien;
            // The KILL_MONSTER mission starts at 0/3 with the claim button hidden, and claiming
            // then pays nothing.
            scene.Tap("PopupMission", "SetDetailMission", "KILL_MONSTER");
            Assert.Equal("Kill 3 monsters in Mummy Mine", popup.textDes.text);
            Assert.Equal("0/3", popup.textProcess.text);
            Assert.False(popup.btClaim.activeSelf);
            scene.Tap("PopupMission", "OnClaim");
            Assert.Equal(cash, vang.TotalTien);

            // One KillMonster call with 1 and four with 0 bring the popup to 3/3 and mission 9's
            // progress to 5. The completion log for mission 5 appears exactly once.
            Mission.KillMonster(1);
            for (int i = 0; i < 4; i++) Mission.KillMonster(0);
            scene.Run(0.1f);
            Assert.Equal("3/3", popup.textProcess.text);
            Assert.Equal(5, MissionData.GetProcess(9));
            Assert.Single(scene.Log, l => l.Contains("mission id=5 action=complete"));
            Assert.True(popup.btClaim.activeSelf);
            // The claim pays 15 cash. A second Claim on the same mission returns false and pays
            // nothing, and the popup moves on to the upgrade mission.
            scene.Tap("PopupMission", "OnClaim");
            Assert.Equal(cash + 15, vang.TotalTien);
            Assert.False(Mission.Claim(Mission.list[4]));
            Assert.Equal(cash + 15, vang.TotalTien);
            Assert.Equal("Upgrade cell 1 of Mummy Mine to level 100", popup.textDes.text);

            double coins = vang.TotalVang;
            double collected = MissionData.GetProcess(7);
            // MineCoin adds 500 both to the coin total and to mission 7's progress.
            Mission.MineCoin(500);
            Mission.RecruitGuardian();
            Assert.Equal(coins + 500, vang.TotalVang);
            Assert.Equal(collected + 500, MissionData.GetProcess(7));
            // After a restart, mission 5's claimed flag and mission 6's progress of 1 from
            // RecruitGuardian are still there.
            scene.Start();
            Assert.True(MissionData.IsClaim(5));
            Assert.Equal(1, MissionData.GetProcess(6));
            scene.Tap("PopupMission", "SetDetailMission", "RECRUIT");
            Assert.Equal("Recruit 1 guardians", TestScene.Text("PopupMission/textDes"));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void DescriptionsNameTheRoomsOwnMineAndFrozenProgressStaysAtTheGoal()
    {
        // GetDescription turns conditionIndex into a cell and a mine: 20 gives cell 5 of Rhino
        // Mine, 33 gives cell 2 of Spider Mine, and 48 gives cell 17 of Spider Mine. The
        // UNLOCK_ROOM form drops the level.
        MissionData upgrade = new MissionData { mainID = 99, conditionType = CT.UPGRADE_ROOM, conditionIndex = 20, require = 10 };
        Assert.Equal("Upgrade cell 5 of Rhino Mine to level 10", upgrade.GetDescription());
        upgrade.conditionIndex = 33;
        Assert.Equal("Upgrade cell 2 of Spider Mine to level 10", upgrade.GetDescription());
        upgrade.conditionIndex = 48;
        Assert.Equal("Upgrade cell 17 of Spider Mine to level 10", upgrade.GetDescription());
        MissionData unlock = new MissionData { mainID = 98, conditionType = CT.UNLOCK_ROOM, conditionIndex = 20, require = 1 };
        Assert.Equal("Unlock cell 5 of Rhino Mine", unlock.GetDescription());

        using (TestScene scene = new TestScene())
        {
            // For UPGRADE_ROOM, room 0 feeds mission 1 and keeps the highest level seen, so 30
            // after 40 leaves 40. Room 2 feeds mission 8.
            Mission.Progress(CT.UPGRADE_ROOM, 0, 40, false);
            Mission.Progress(CT.UPGRADE_ROOM, 0, 30, false);
            Mission.Progress(CT.UPGRADE_ROOM, 2, 30, false);
            Assert.Equal(40, MissionData.GetProcess(1));
            Assert.Equal(30, MissionData.GetProcess(8));
            // Once 120 is recorded, a later 150 leaves the progress at 120, and the first listed
            // mission reports a full fraction of 1.
            Mission.Progress(CT.UPGRADE_ROOM, 0, 120, false);
            Mission.Progress(CT.UPGRADE_ROOM, 0, 150, false);
            Assert.Equal(120, MissionData.GetProcess(1));
            Assert.Equal(1f, Mission.list[0].GetProcess());
        }
    }
}
