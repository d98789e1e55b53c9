/*
 * Tests that drive SampleScene's tutorial chapters, bottom tabs, reset view and map buildings with
 * handler taps and timed frame runs, then check prefs, active objects, texts and log lines. Next
 * advances one typed tutorial line, Tut taps a TutorialView handler, and Active reads an object's
 * own active flag. Released writes prefs for a late-game save and restarts the scene. Prefs
 * written through Constant take effect only when scene.Start reloads the scene. Each test gets its
 * own prefs file from TestScene and ends by requiring an exception-free log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialMapTests
{
    /// <summary>A tap shows the whole line being typed; one after the 1 s lock moves on.</summary>
    static void Next(TestScene scene)
    {
        Tut(scene, "OnSkipText");
        // The first tap finishes the line being typed. The 1.1 s wait passes the lock, so the
        // second tap counts, and the last 0.1 s lets the next line start.
        scene.Run(1.1f);
        Tut(scene, "OnSkipText");
        scene.Run(0.1f);
    }

    /// <summary>A game past the tutorials and today's monster, rooms 0-3 at level 400 (20 medals).</summary>
    static void Released(TestScene scene, bool resetTut)
    {
        // The prefs and room levels are written after the tutorials end, so they reach the game
        // only through the restart at the end of this helper.
        Tut(scene, "EndAllTurorial");
        Constant.SetBoolPref("reset_tut", resetTut);
        Constant.SetBoolPref("time_event", true);
        Constant.SetIntPref("event_day", 1);
        for (int i = 0; i < 4; i++) RoomController.SetLevel(i, 400);
        scene.Start();
    }

    static bool Active(string name)
    {
        // activeSelf is the object's own flag, so it can be true while a parent is inactive.
        return Program.Find(name).activeSelf;
    }

    static void Tut(TestScene scene, string method)
    {
        // Tap also runs two frames after the handler.
        scene.Tap("TutorialView", method);
    }

    [Fact]
    public void FirstChaptersGuideTheUpgradesThenMultiUpgradeAndUnlockAcrossARestart()
    {
        using (TestScene scene = new TestScene())
        {
            TutorialView tut = GameManager.instance.tutorialView;
            // At 0.8 s the line is only partly typed, so the captured text must be a strict prefix
            // of the full line that the skip tap reveals.
            scene.Run(0.8f);
            string typed = tut.textMessage.text;
            Tut(scene, "OnSkipText");
            Assert.True(typed.Length > 0 && typed.Length < tut.textMessage.text.Length && tut.textMessage.text.StartsWith(typed));
            Assert.EndsWith("<color='#A60000'>prisoners</color> dig coins for you.", tut.textMessage.text);
            Tut(scene, "OnSkipText");
            Assert.Equal(1, tut.Step);
            scene.Run(1.1f);
            Tut(scene, "OnSkipText");
            scene.Run(0.1f);
            Next(scene);
            Next(scene);
            Assert.Equal(7, tut.Step);
            // The hand hint on room 0's upgrade button shows during this step, and switching the
            // upgrade type must hide it.
            Assert.True(Active("listRoom0/btUpgrade/handmap"));
            scene.Tap("listRoom0", "OnUpgradeRoom");
            VangManager.GetInstance().AddVang(1000);
            scene.Tap("GameManager", "OnChangeUpgradeTypeClick");
            Assert.False(Active("listRoom0/btUpgrade/handmap"));
            scene.Tap("listRoom0", "OnUpgradeRoom");
            scene.Run(4.5f);
            Assert.Equal(1, Constant.GetIntPref("tutorial_index", 0));

            // The restart on the same prefs resumes at the saved tutorial_index, with the mission
            // popup showing 12/100 progress.
            scene.Start();
            tut = GameManager.instance.tutorialView;
            Assert.True(Active("PopupMission"));
            Assert.Equal("12/100", TestScene.Text("PopupMission/textProcess"));
            Next(scene);
            Assert.True(tut.hole.gameObject.activeSelf);
            // Clicking the hole in this chapter switches the upgrade type to X10.
            Tut(scene, "OnClickHole");
            Assert.Equal(GameManager.UPGRADE_TYPE.X10, GameManager.instance.UpgradeType);
            Next(scene);
            // 1e7 coins pay for ten X10 upgrades of room 0. The promote popup's upgrade then moves
            // tutorial_index to 3.
            VangManager.GetInstance().AddVang(1e7);
            for (int i = 0; i < 10; i++) scene.Tap("listRoom0", "OnUpgradeRoom");
            scene.Tap("PopupPromote", "OnUpgrade");
            Assert.Equal(3, Constant.GetIntPref("tutorial_index", 0));
            scene.Run(0.1f);
            Next(scene);
            scene.Run(1);
            Assert.Equal(4, Constant.GetIntPref("tutorial_index", 0));
            Assert.True(Constant.GetBoolPref("isTutUpgrade", false) && Active("listRoom1/btUnlock") && tut.gameObject.activeSelf);

            // Unlocking rooms 1 and 2 and waiting 3 s brings up the boost chapter's first line.
            scene.Tap("listRoom1", "OnUnlockClick");
            scene.Tap("listRoom2", "OnUnlockClick");
            scene.Run(3);
            Assert.StartsWith("There's one way", tut.textMessage.text);
            Next(scene);
            // The video boost tap plus 11 s of frames must set free_boost_tut before the last two
            // lines play.
            scene.Tap("AdBoostController", "OnVideoClick");
            scene.Run(11);
            Assert.True(Constant.GetBoolPref("free_boost_tut", false));
            Next(scene);
            Next(scene);
            Assert.True(Constant.GetBoolPref("time_event", false));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void EndAllEndsTheChaptersThenTheMonsterHintLeadsToThePausedMonsterTutorial()
    {
        using (TestScene scene = new TestScene())
        {
            Tut(scene, "EndAllTurorial");
            Assert.True(Constant.GetIntPref("tutorial_index", 0) == 5 && Constant.GetBoolPref("free_gun_tut", false));
            // Clearing monster_tut after EndAllTurorial makes the monster tutorial play after the
            // restart.
            Constant.SetBoolPref("monster_tut", false);
            scene.Start();
            TutorialView tut = GameManager.instance.tutorialView;
            Assert.False(tut.gameObject.activeSelf);
            // The view stays hidden at load and appears by 3.5 s, before any monster event exists.
            // The next line then creates the event and pauses time.
            scene.Run(3.5f);
            Assert.True(tut.gameObject.activeSelf && GameManager.instance.MonsterEvent == null);
            Next(scene);
            MonsterEventData ev = GameManager.instance.MonsterEvent;
            Assert.True(ev != null && Time.timeScale == 0);
            scene.Run(1);
            Tut(scene, "OnClickHole");
            // A hole click while paused must keep timeScale at 0. Only the step-3 hole click
            // resumes time and starts the fight.
            Assert.Equal(0, Time.timeScale);
            Tut(scene, "OnSkipText");
            Tut(scene, "OnSkipText");
            scene.Run(3);
            Assert.True(tut.Step == 3 && tut.hole.gameObject.activeSelf);
            Tut(scene, "OnClickHole");
            Assert.True(Time.timeScale == 1 && ev.fighting && !tut.gameObject.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void ResetTutorialOpensTheResetViewThenLeadsToTheMotelUpgrade()
    {
        using (TestScene scene = new TestScene())
        {
            // Passing false leaves reset_tut unset, so the reset tutorial opens the reset view by
            // 2.3 s at step 11 and sets the pref itself.
            Released(scene, false);
            scene.Run(2.3f);
            TutorialView tut = GameManager.instance.tutorialView;
            Assert.True(GameManager.instance.resetView.gameObject.activeSelf && Constant.GetBoolPref("reset_tut", false));
            Assert.Equal(11, tut.Step);
            scene.Tap("ResetView", "Confirm");
            Next(scene);
            scene.Run(3);
            Assert.True(tut.hole.gameObject.activeSelf);
            Tut(scene, "OnClickHole");
            Assert.True(Active("Building0/select") && Active("Building0/upgradeItem"));
            scene.Run(1.2f);
            // The second hole click buys the first level of reset_skill0 with the medals the reset
            // confirm paid, leaving 10.
            Tut(scene, "OnClickHole");
            Assert.Equal(1, Constant.GetIntPref("reset_skill0", 0));
            Assert.Equal(10, VangManager.GetInstance().TotalHuyChuong);
            // hand2 stays shown after the tutorial view hides.
            Assert.True(!tut.gameObject.activeSelf && tut.hand2.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void MineTabLeadsOthersWaitForTheManagerTutorialAndTheMapTabsComeBack()
    {
        using (TestScene scene = new TestScene())
        {
            BottomButton[] tabs = GameManager.instance.listButtonView;
            Assert.Same(tabs[(int)BottomButton.TAB.MINE], BottomButton.current);
            Assert.Equal("select", BottomButton.current.anim.CurrentState);
            // A red channel under 0.5 marks the manager tab icon as dimmed while the tab is still
            // locked.
            Assert.True(tabs[(int)BottomButton.TAB.MANAGER].iconTab.color.r < 0.5f);
            // Before manager_tut is set, the tab only logs the day-4 message and leaves the popup
            // closed.
            scene.Tap("TabMANAGER", "OnClick");
            Assert.True(scene.Logged("[message] This feature will open on Day 4"));
            Assert.False(Active("PopupManager"));

            Constant.SetBoolPref("manager_tut", true);
            scene.Start();
            scene.Tap("TabMANAGER", "OnClick");
            Assert.True(Active("PopupManager"));
            // The map tab loads SceneMap. Tapping manager from there returns to SampleScene within
            // 0.2 s with the popup open.
            scene.Tap("TabMAP", "OnClick");
            Assert.Equal("SceneMap", SceneManager.GetActiveScene().name);
            Assert.Equal(BottomButton.TAB.MAP, BottomButton.current.buttonType);
            scene.Tap("TabMANAGER", "OnClick");
            scene.Run(0.2f);
            Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
            Assert.True(Active("PopupManager"));
            Assert.Equal(BottomButton.TAB.MANAGER, BottomButton.current.buttonType);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void ResetPaysMedalsThatBuyTheMapBuildings()
    {
        using (TestScene scene = new TestScene())
        {
            // Passing true skips the reset tutorial. Four rooms at level 400 make the reward text
            // read 20.
            Released(scene, true);
            VangManager vang = VangManager.GetInstance();
            scene.Tap("TabRESET", "OnClick");
            Assert.Equal("20", TestScene.Text("ResetView/textReward"));
            // Confirming pays 20 medals, puts room 0 back at level 1 and room 1 at level 0, and
            // logs the analytics line. A second confirm has nothing to gain and only logs a
            // message.
            scene.Tap("ResetView", "Confirm");
            Assert.Equal(20, vang.TotalHuyChuong);
            Assert.True(RoomController.GetLevel(0) == 1 && RoomController.GetLevel(1) == 0);
            Assert.True(scene.Logged("[analytics] reset medal=20 reset_time=1"));
            scene.Tap("ResetView", "Confirm");
            Assert.True(scene.Logged("[message] Nothing to gain from a reset yet"));

            // Selecting Building0 after Building1 moves the select and upgrade marks off
            // Building1.
            scene.Tap("Building1", "Click");
            scene.Tap("Building0", "Click");
            Assert.False(Active("Building1/select") || Active("Building1/upgradeItem"));
            Assert.True(Active("Building0/select") && Active("Building0/upgradeItem"));
            // Of the two upgrades, the first costs 10 of the 20 medals and the second fails. The
            // next price of 15 exceeds the 10 left, so "Not enough money" is logged.
            scene.Tap("Building0/upgradeItem", "Upgrade");
            scene.Tap("Building0/upgradeItem", "Upgrade");
            Assert.True(scene.Logged("[message] Not enough money"));
            Assert.Equal(10, vang.TotalHuyChuong);
            Assert.Equal(new[] { "Motel", "Lv.1", "15" }, "textName textLevel textPrice".Split(' ').Select(t => TestScene.Text("Building0/" + t)));

            Assert.Equal("Hospital", TestScene.Text("Building2/label/textMess"));
            // The label sits 0.2 above Building2 on y, with z fixed at -1.3.
            Vector3 at = Program.Find("Building2").transform.position + Vector3.up * 0.2f;
            Assert.Equal(new Vector3(at.x, at.y, -1.3f), Program.Find("Building2/label").transform.position);
            // A BUILD_HOUSE mission with conditionIndex 5 and require 3 must describe itself as
            // building Bank to level 3.
            MissionData house = new MissionData { conditionType = DALVEREX_BaseGameData.ConditionType.BUILD_HOUSE, conditionIndex = 5, require = 3 };
            Assert.Equal("Build Bank to level 3", house.GetDescription());
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void SmallScenePartsDoTheirWork()
    {
        using (TestScene scene = new TestScene())
        {
            Assert.True(scene.Logged("[analytics] obdetec_event id=100100 description=main interface open"));
            // For a 1080x1920 screen, 10/0.5625 = 17.78, divided by 20 gives 0.889, atan gives
            // about 0.727 rad, and doubling gives about 83.3 degrees, compared to 3 decimals.
            Assert.Equal(2 * Mathf.Atan(10 / (1080f / 1920) / 20) / Mathf.Deg2Rad, TestScene.Get<Camera>("MainCamera").fieldOfView, 3);

            // OnClickUpgrade titles the view "Medals". Re-localizing with key "day" and
            // replaceString "3" must give "Day 3".
            scene.Tap("ResetView", "OnClickUpgrade");
            Assert.Equal("Medals", TestScene.Text("ResetView/textTitle"));
            UICustomLocalizeValue local = TestScene.Get<UICustomLocalizeValue>("ResetView/textTitle");
            local.key = "day";
            local.replaceString = "3";
            scene.Tap("ResetView/textTitle", "OnLocalize");
            Assert.Equal("Day 3", TestScene.Text("ResetView/textTitle"));

            Animator cloud = TestScene.Get<Animator>("cloud");
            // The cloud plays state "cloud" at a speed between 0.25 and 0.5.
            Assert.True(cloud.CurrentState == "cloud" && cloud.speed >= 0.25f && cloud.speed <= 0.5f);
            ManagerActive guardian = TestScene.Get<ManagerActive>("guardian");
            // The guardian's ready object shares its parent, is turned -90 degrees about x, and
            // its active object is scaled by 5.
            Assert.Same(guardian.transform.parent, guardian.ready.transform.parent);
            Assert.Equal(Vector3.right * -90, guardian.ready.transform.localEulerAngles);
            Assert.Equal(Vector3.one * 5, guardian.active.transform.localScale);

            // A damage text spawned from the "UI" pool plays text_fly2 and deactivates within 1.1
            // s.
            TextDamage1 text = MyPool.SpawnObj("UI", "TextDamage1", GameManager.instance.textView).GetComponent<TextDamage1>();
            text.Init("12", Color.red);
            Assert.True(text.textDisplay.text == "12" && text.anim.CurrentClip == "text_fly2");
            scene.Run(1.1f);
            Assert.False(text.gameObject.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }
}
