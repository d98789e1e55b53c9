using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialMapTests
{
    /// <summary>First tap shows the whole line being typed, the tap after the 1 s lock moves on.</summary>
    static void Next(TestScene scene)
    {
        scene.Tap("TutorialView", "OnSkipText");
        scene.Run(1.1f);
        scene.Tap("TutorialView", "OnSkipText");
        scene.Run(0.1f);
    }

    /// <summary>A saved game past every tutorial, today's monster event done, rooms 0-3 at level 400 (20 medals).</summary>
    static void Released(TestScene scene, bool resetTut)
    {
        scene.Tap("TutorialView", "EndAllTurorial");
        Constant.SetBoolPref("reset_tut", resetTut);
        Constant.SetBoolPref("time_event", true);
        Constant.SetIntPref("event_day", 1);
        for (int i = 0; i < 4; i++) RoomController.SetLevel(i, 400);
        scene.Start();
    }

    static bool Active(string name)
    {
        return Program.Find(name).activeSelf;
    }

    [Fact]
    public void FirstChaptersGuideTheUpgradesThenMultiUpgradeAndUnlockAcrossARestart()
    {
        using (TestScene scene = new TestScene())
        {
            TutorialView tut = GameManager.instance.tutorialView;
            scene.Run(0.8f);
            string typed = tut.textMessage.text;
            scene.Tap("TutorialView", "OnSkipText");
            Assert.True(typed.Length > 0 && typed.Length < tut.textMessage.text.Length && tut.textMessage.text.StartsWith(typed));
            Assert.EndsWith("<color='#A60000'>prisoners</color> dig coins for you.", tut.textMessage.text);
            scene.Tap("TutorialView", "OnSkipText");
            Assert.Equal(1, tut.Step);
            scene.Run(1.1f);
            scene.Tap("TutorialView", "OnSkipText");
            scene.Run(0.1f);
            Next(scene);
            Next(scene);
            Assert.Equal(7, tut.Step);
            Assert.True(Active("listRoom0/btUpgrade/handmap"));
            scene.Tap("listRoom0", "OnUpgradeRoom");
            Assert.Equal(8, tut.Step);
            VangManager.GetInstance().AddVang(1000);
            scene.Tap("GameManager", "OnChangeUpgradeTypeClick");
            Assert.False(Active("listRoom0/btUpgrade/handmap"));
            scene.Tap("listRoom0", "OnUpgradeRoom");
            scene.Run(4.5f);
            Assert.Equal(1, Constant.GetIntPref("tutorial_index", 0));

            scene.Start();
            tut = GameManager.instance.tutorialView;
            Assert.Equal("Upgrade cell 1 of Mummy Mine to level 100", TestScene.Text("PopupMission/textDes"));
            Assert.Equal("12/100", TestScene.Text("PopupMission/textProcess"));
            Next(scene);
            Assert.True(tut.hole.gameObject.activeSelf);
            scene.Tap("TutorialView", "OnClickHole");
            Assert.Equal(GameManager.UPGRADE_TYPE.X10, GameManager.instance.UpgradeType);
            Assert.Equal(5, tut.Step);
            VangManager.GetInstance().AddVang(1e7);
            for (int i = 0; i < 9; i++) scene.Tap("listRoom0", "OnUpgradeRoom");
            scene.Tap("PopupPromote", "OnUpgrade");
            Assert.Equal(3, Constant.GetIntPref("tutorial_index", 0));
            scene.Run(0.1f);
            Next(scene);
            scene.Run(1);
            Assert.Equal(4, Constant.GetIntPref("tutorial_index", 0));
            Assert.True(Constant.GetBoolPref("isTutUpgrade", false));
            Assert.True(Active("listRoom1/btUnlock"));
            Assert.Equal(1, GameManager.instance.listMine[0].focusRoom);
            Assert.False(tut.gameObject.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void EndAllEndsTheChaptersThenTheMonsterHintLeadsToThePausedMonsterTutorial()
    {
        using (TestScene scene = new TestScene())
        {
            scene.Tap("TutorialView", "EndAllTurorial");
            Assert.Equal(5, Constant.GetIntPref("tutorial_index", 0));
            Assert.True(new[] { "boost_tut", "manager_tut", "monster_tut", "reset_tut", "isTutUpgrade", "free_boost_tut", "free_gun_tut" }.All(k => Constant.GetBoolPref(k, false)));
            Constant.SetBoolPref("monster_tut", false);
            scene.Start();
            TutorialView tut = GameManager.instance.tutorialView;
            Assert.False(tut.gameObject.activeSelf);
            scene.Run(3.5f);
            Assert.True(tut.gameObject.activeSelf);
            Assert.Null(GameManager.instance.MonsterEvent);
            Next(scene);
            Assert.True(Constant.GetBoolPref("time_event", false));
            MonsterEventData ev = GameManager.instance.MonsterEvent;
            Assert.NotNull(ev);
            Assert.Equal(0, Time.timeScale);
            Assert.True(Constant.GetBoolPref("monster_tut", false));
            Assert.True(BoostManager._instance.chickenLeft > 0);

            scene.Run(1);
            scene.Tap("TutorialView", "OnClickHole");
            Assert.Equal(0, Time.timeScale);
            scene.Tap("TutorialView", "OnSkipText");
            scene.Tap("TutorialView", "OnSkipText");
            scene.Run(3);
            Assert.Equal(3, tut.Step);
            Assert.True(tut.hole.gameObject.activeSelf);
            scene.Tap("TutorialView", "OnClickHole");
            Assert.Equal(1, Time.timeScale);
            Assert.True(ev.fighting);
            Assert.False(tut.gameObject.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void ResetTutorialOpensTheResetViewThenLeadsToTheMotelUpgrade()
    {
        using (TestScene scene = new TestScene())
        {
            Released(scene, false);
            scene.Run(2.3f);
            TutorialView tut = GameManager.instance.tutorialView;
            Assert.True(GameManager.instance.resetView.gameObject.activeSelf);
            Assert.True(Constant.GetBoolPref("reset_tut", false));
            Assert.Equal(11, tut.Step);
            scene.Tap("ResetView", "Confirm");
            Next(scene);
            scene.Run(3);
            Assert.True(tut.hole.gameObject.activeSelf);
            scene.Tap("TutorialView", "OnClickHole");
            Assert.True(Active("Building0/select") && Active("Building0/upgradeItem"));
            scene.Run(1.2f);
            scene.Tap("TutorialView", "OnClickHole");
            Assert.Equal(1, Constant.GetIntPref("reset_skill0", 0));
            Assert.Equal(10, VangManager.GetInstance().TotalHuyChuong);
            Assert.False(tut.gameObject.activeSelf);
            Assert.True(tut.hand2.activeSelf);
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
            Assert.Equal("select", tabs[(int)BottomButton.TAB.MINE].anim.CurrentState);
            Assert.True(tabs[(int)BottomButton.TAB.MANAGER].iconTab.color.r < 0.5f);
            scene.Tap("TabMANAGER", "OnClick");
            Assert.True(scene.Logged("[message] This feature will open on Day 4"));
            Assert.False(GameManager.instance.popupManager.gameObject.activeSelf);

            Constant.SetBoolPref("manager_tut", true);
            scene.Start();
            scene.Tap("TabMANAGER", "OnClick");
            Assert.True(GameManager.instance.popupManager.gameObject.activeSelf);
            scene.Tap("TabRESET", "OnClick");
            Assert.False(GameManager.instance.popupManager.gameObject.activeSelf);
            Assert.True(GameManager.instance.resetView.gameObject.activeSelf);
            scene.Tap("TabMAP", "OnClick");
            Assert.Equal("SceneMap", SceneManager.GetActiveScene().name);
            Assert.Equal(BottomButton.TAB.MAP, BottomButton.current.buttonType);
            Assert.Equal("select", BottomButton.current.anim.CurrentState);
            scene.Tap("TabMANAGER", "OnClick");
            scene.Run(0.2f);
            Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
            Assert.True(GameManager.instance.popupManager.gameObject.activeSelf);
            Assert.Equal(BottomButton.TAB.MANAGER, BottomButton.current.buttonType);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void ResetPaysMedalsThatBuyTheMapBuildings()
    {
        using (TestScene scene = new TestScene())
        {
            Released(scene, true);
            VangManager vang = VangManager.GetInstance();
            scene.Tap("TabRESET", "OnClick");
            Assert.Equal("20", TestScene.Text("ResetView/textReward"));
            scene.Tap("ResetView", "Confirm");
            Assert.Equal(20, vang.TotalHuyChuong);
            Assert.Equal(0, vang.TotalVang);
            Assert.Equal(new[] { 1, 0, 0 }, new[] { 0, 1, 3 }.Select(RoomController.GetLevel));
            Assert.True(scene.Logged("[analytics] reset medal=20 reset_time=1"));
            scene.Tap("ResetView", "Confirm");
            Assert.True(scene.Logged("[message] Nothing to gain from a reset yet"));
            Assert.Equal(1, Constant.GetIntPref("reset_time", 0));

            scene.Tap("Building1", "Click");
            scene.Tap("Building0", "Click");
            Assert.False(Active("Building1/select") || Active("Building1/upgradeItem"));
            Assert.True(Active("Building0/select") && Active("Building0/upgradeItem"));
            scene.Tap("Building0/upgradeItem", "Upgrade");
            scene.Tap("Building0/upgradeItem", "Upgrade");
            Assert.True(scene.Logged("[message] Not enough money"));
            Assert.Equal(10, vang.TotalHuyChuong);
            Assert.Equal(new[] { "Motel", "Lv.1", "15" }, new[] { "textName", "textLevel", "textPrice" }.Select(t => TestScene.Text("Building0/" + t)));

            Transform label = Program.Find("Building2/label").transform;
            Assert.Equal("Hospital", TestScene.Text("Building2/label/textMess"));
            Vector3 at = Program.Find("Building2").transform.position + Vector3.up * 0.2f;
            Assert.Equal(new Vector3(at.x, at.y, -1.3f), label.position);
            MissionData house = new MissionData { conditionType = DALVEREX_BaseGameData.ConditionType.BUILD_HOUSE, conditionIndex = 5, require = 3 };
            Assert.Equal("Build Bank to level 3", house.GetDescription());
            Assert.Equal("Building 6", ResetSkillItem.GetSkillName(6));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void SmallScenePartsDoTheirWork()
    {
        using (TestScene scene = new TestScene())
        {
            Assert.True(scene.Logged("[analytics] obdetec_event id=100100 description=main interface open"));
            Assert.Equal(2 * Mathf.Atan(10 / (1080f / 1920) / 20) / Mathf.Deg2Rad, TestScene.Get<Camera>("MainCamera").fieldOfView, 3);
            Assert.Equal(Vector2.zero, TestScene.Get<RectTransform>("topBar").anchoredPosition);

            scene.Tap("ResetView", "OnClickUpgrade");
            Assert.Equal("Medals", TestScene.Text("ResetView/textTitle"));
            UICustomLocalizeValue local = TestScene.Get<UICustomLocalizeValue>("textTitle");
            local.key = "day";
            local.replaceString = "3";
            local.gameObject.SetActive(false);
            local.gameObject.SetActive(true);
            Assert.Equal("Day 3", local.GetComponent<UnityEngine.UI.Text>().text);
            local.key = "no such key";
            scene.Tap("textTitle", "OnLocalize");
            Assert.Equal("no such key", local.GetComponent<UnityEngine.UI.Text>().text);

            Animator cloud = TestScene.Get<Animator>("cloud");
            Assert.Equal("cloud", cloud.CurrentState);
            Assert.InRange(cloud.speed, 0.25f, 0.5f);
            ManagerActive guardian = TestScene.Get<ManagerActive>("guardian");
            Assert.Same(guardian.transform.parent, guardian.ready.transform.parent);
            Assert.Equal(Vector3.right * -90, guardian.ready.transform.localEulerAngles);
            Assert.Equal(Vector3.one * 5, guardian.active.transform.localScale);

            TextDamage1 text = MyPool.SpawnObj("UI", "TextDamage1", GameManager.instance.textView).GetComponent<TextDamage1>();
            text.Init("12", Color.red);
            Assert.Equal("12", text.textDisplay.text);
            Assert.Equal("text_fly2", text.anim.CurrentClip);
            scene.Run(1.1f);
            Assert.False(text.gameObject.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }
}
