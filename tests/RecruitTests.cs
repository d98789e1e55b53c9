/*
 * Tests the candidate recruiting flow through a TestScene and saved prefs. Recruiting marks the
 * manager tutorial done and stamps timeNew as the current time shifted back by the given hours,
 * then restarts so the game reads it. Cards returns the Candidate components of the grid's active
 * children, in child order. Icons reads the three badge icons. Candidates are saved as JSON in the
 * Slot0, Slot1 and later prefs, in card order, and an empty string marks a free slot. One test
 * moves the game clock instead of waiting.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RecruitTests
{
    /// <summary>A saved game past the manager tutorial whose next candidate is due that many hours ago (negative: later).</summary>
    static void Recruiting(TestScene scene, double hoursDue)
    {
        Constant.SetBoolPref("manager_tut", true);
        // DateTime.ToString uses the current culture. The culture test below checks that these
        // saved times still parse after the culture changes.
        Constant.SetStringPref("timeNew", DateTime.Now.AddHours(-hoursDue).ToString());
        scene.Start();
    }

    static Candidate[] Cards()
    {
        Transform grid = Program.Find("PopupCandidates/grid").transform;
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject)
            .Where(g => g.activeSelf).Select(g => g.GetComponent<Candidate>()).ToArray();
    }

    static bool[] Icons()
    {
        return Enumerable.Range(0, 3).Select(i => Program.Find("ButtonCandidate/icon" + i).activeInHierarchy).ToArray();
    }

    [Fact]
    public void BadgeLightsOneIconPerPendingCandidate()
    {
        using (TestScene scene = new TestScene())
        {
            Assert.False(Program.Find("ButtonCandidate").activeSelf);
            // A candidate due 4 hours ago lights icons 1 and 2. Opening the popup and restarting
            // leaves them as they are.
            Recruiting(scene, 4);
            Assert.Equal(new[] { false, true, true }, Icons());
            scene.Tap("PopupCandidates", "OnActive");
            scene.Start();
            Assert.Equal(new[] { false, true, true }, Icons());
            scene.Tap("PopupCandidates", "OnActive");
            // The tutorial candidate plus 2.1 s of scene time turn one more icon off.
            scene.Tap("PopupCandidates", "AddCandidateTut");
            scene.Run(2.1f);
            Assert.Equal(new[] { false, false, true }, Icons());
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void CandidatesFillTheSlotsAndStayUntilTheyExpire()
    {
        using (TestScene scene = new TestScene(internet: true))
        {
            // An extra slot plus 10 hours due fill four cards. timeNew then moves to about 2 hours
            // ahead, checked within a minute.
            Constant.SetIntPref("recuirt_slot", 1);
            Recruiting(scene, 10);
            scene.Tap("PopupCandidates", "OnActive");
            Candidate[] cards = Cards();
            Assert.Equal(4, cards.Length);
            Assert.Equal(DateTime.Now.AddHours(2), Convert.ToDateTime(Constant.GetStringPref("timeNew")), TimeSpan.FromMinutes(1));
            ManagerData m = cards[0].aCandidate.aManager;
            Assert.Equal(new[] { m.name, m.GetHealth().ToString(), m.GetControl().ToString() }, new[] { cards[0].textName.text, cards[0].textHp.text, cards[0].textControl.text });
            // A new card's countdown starts just under 30 minutes.
            Assert.StartsWith("0:29:", cards[0].textCountDown.text);
            string[] names = cards.Select(c => c.textName.text).ToArray();
            Assert.Equal(names, Enumerable.Range(0, 4).Select(i => CandidateData.FromJson(Constant.GetStringPref("Slot" + i)).aManager.name));
            scene.Tap("PopupCandidates", "OnBack");
            scene.Tap("PopupCandidates", "OnActive");
            Assert.Equal(names, Cards().Select(c => c.textName.text));
            // The device's date format changes before a restart: the saved times still read.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The finally block restores the culture even when an assert fails, so later tests run
            // under the culture they started with.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                scene.Start();
                scene.Tap("PopupCandidates", "OnActive");
                Assert.Equal(names, Cards().Select(c => c.textName.text));
                Assert.StartsWith("0:29:", Cards()[0].textCountDown.text);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            CandidateData soon = CandidateData.FromJson(Constant.GetStringPref("Slot0"));
            // The first card's start time is moved to 10 minutes from now. All four cards still
            // show after the restart.
            soon.startTime = DateTime.Now.AddMinutes(10).ToString();
            Constant.SetStringPref("Slot0", soon.ToJson());
            scene.Start();
            scene.Tap("PopupCandidates", "OnActive");
            Assert.Equal(names, Cards().Select(c => c.textName.text));
            // The game's clock (server time) moves 15 minutes on: the card due in 10 leaves, the others stay.
            TimeController clock = TimeController.GetInstance();
            // The expiry below goes by TimeController's systemTime, not the machine clock. The
            // scene was built with internet so that clock counts as online.
            Assert.True(clock.hasInternet);
            clock.systemTime = clock.systemTime.AddMinutes(15);
            scene.Run(0.1f);
            Assert.Equal(names.Skip(1), Cards().Select(c => c.textName.text));
            // The expired card's slot pref is cleared to an empty string.
            Assert.Equal("", Constant.GetStringPref("Slot0"));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void HireJoinsTheRosterAndRejectDropsTheCard()
    {
        using (TestScene scene = new TestScene())
        {
            Recruiting(scene, 4);
            scene.Tap("PopupCandidates", "OnActive");
            Candidate[] cards = Cards();
            // The tap goes to the first card at that path. The hired manager becomes the only one
            // on the roster and is saved in manager_data.
            scene.Tap("PopupCandidates/grid/Candidate", "OnHire");
            Assert.Equal(cards[0].aCandidate.aManager.name, GameData.GetInstance().listManagerData.listManager.Single().name);
            Assert.Contains(cards[0].aCandidate.aManager.name, Constant.GetStringPref("manager_data"));
            // Rejecting the second card empties the grid and both slot prefs, and no manager is
            // added.
            cards[1].OnReject();
            Assert.Empty(Cards());
            Assert.Single(GameData.GetInstance().listManagerData.listManager);
            Assert.Equal(new[] { "", "" }, new[] { Constant.GetStringPref("Slot0"), Constant.GetStringPref("Slot1") });
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void HireWithTheRosterFullOffersTheGuardianTab()
    {
        using (TestScene scene = new TestScene())
        {
            // A candidate due only 1 hour ago gives a single card, and ten common managers fill
            // the roster.
            Recruiting(scene, 1);
            for (int i = 0; i < 10; i++) GameData.GetInstance().AddaManager(new ManagerData(ManagerData.TYPE.COMMON, 1));
            scene.Tap("PopupCandidates", "OnActive");
            scene.Tap("PopupCandidates/grid/Candidate", "OnHire");
            // The confirm popup appears, and the roster stays at 10 with the card left in place.
            // Yes closes the candidates and shows the manager popup at 10/10.
            Assert.Equal("Out of Slot", TestScene.Text("PopupConfirm/textTitle"));
            Assert.Equal(10, GameData.GetInstance().listManagerData.listManager.Count);
            Assert.Single(Cards());
            scene.Tap("PopupConfirm", "OnYesClick");
            Assert.False(Program.Find("PopupCandidates").activeSelf);
            Assert.Equal("10/10", TestScene.Text("PopupManager/totalCount"));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void LaterDaysGiveBetterOdds()
    {
        using (TestScene scene = new TestScene())
        {
            // Counts common managers among 400 fresh candidates.
            Func<int> commons = () => Enumerable.Range(0, 400).Count(i => CandidateData.NewCandidate().aManager.type == ManagerData.TYPE.COMMON);
            int dayOne = commons();
            Constant.SetIntPref("MaxDay", 30);
            int maxDay = commons();
            Constant.SetIntPref("MaxDay", 0);
            Constant.SetIntPref("Day", 30);
            int day = commons();
            // MaxDay 30 alone, and Day 30 alone, must each cut that count by more than 60 against
            // day one. MaxDay is reset to 0 before the Day run so each pref is tested on its own.
            // The failure message prints all three counts.
            Assert.True(dayOne > maxDay + 60 && dayOne > day + 60, dayOne + " " + maxDay + " " + day);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void ManagerTutorialHiresThenAssignsAndOpensTheTabs()
    {
        using (TestScene scene = new TestScene())
        {
            // Every other tutorial is marked done, with day 4's event done and room 1 at level 1.
            // Restarting then begins the manager tutorial, which sets manager_tut within 1.5 s.
            foreach (string done in new[] { "boost_tut", "monster_tut", "reset_tut", "isTutUpgrade", "free_boost_tut", "free_gun_tut", "time_event" })
            {
                Constant.SetBoolPref(done, true);
            }
            Constant.SetIntPref("tutorial_index", 5);
            Constant.SetIntPref("Day", 4);
            Constant.SetIntPref("event_day", 4);
            RoomController.SetLevel(1, 1);
            scene.Start();
            scene.Run(1.5f);
            Assert.True(Constant.GetBoolPref("manager_tut", false));
            // Nine rounds of waiting 2 s, skipping the text and tapping the hole walk through the
            // tutorial. It ends with one hired manager assigned to room 1.
            for (int i = 0; i < 9; i++)
            {
                scene.Run(2);
                scene.Tap("TutorialView", "OnSkipText");
                scene.Tap("TutorialView", "OnClickHole");
            }
            ManagerData m = GameData.GetInstance().listManagerData.listManager.Single();
            Assert.Equal(m, TestScene.Get<RoomController>("listRoom1").GetManagerData);
            scene.Run(2.1f);
            Assert.False(Program.Find("ButtonCandidate/noti").activeSelf);
            scene.Tap("TabMANAGER", "OnClick");
            Assert.True(GameManager.instance.popupManager.gameObject.activeSelf);
            Assert.Empty(scene.Errors());
        }
    }
}
