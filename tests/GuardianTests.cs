/*
 * Tests the guardian roster. It covers the manager tab and its slot count, sorting, the detail
 * popup that assigns, moves, removes or fires a guardian, the cell picker opened from a room, and
 * the roster after a restart. Guardians are hired straight into GameData with Hire. The facts then
 * act through taps on named scene objects and read back their texts and active flags. Buttons and
 * Model read the visible state of the list and the detail popup, and the saved manager_data pref
 * is checked where a change must persist.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GuardianTests
{
    /// <summary>
    /// Adds the guardian to the roster without placing it in a room.
    /// </summary>
    static ManagerData Hire(ManagerData.TYPE type, int star)
    {
        ManagerData m = new ManagerData(type, star);
        GameData.GetInstance().AddaManager(m);
        return m;
    }

    /// <summary>The active guardian buttons under a list's grid, in the order shown.</summary>
    static List<ButtonManager> Buttons(string list)
    {
        // Inactive children are skipped, so only the buttons actually shown are returned.
        Transform grid = Program.Find(list + "/grid").transform;
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject)
            .Where(g => g.activeSelf).Select(g => g.GetComponent<ButtonManager>()).ToList();
    }

    static GameObject Model()
    {
        Transform detail = Program.Find("PopupManagerDetail/detail").transform;
        // Single throws unless exactly one child of detail is active, so each check also proves
        // that no other model is showing.
        return Enumerable.Range(0, detail.childCount).Select(i => detail.GetChild(i).gameObject).Single(g => g.activeSelf);
    }

    [Fact]
    public void GuardianTabListsTheRosterWithItsSlots()
    {
        using (TestScene scene = new TestScene())
        {
            // Until manager_tut is set, the tab only logs the Day 4 message and keeps the popup
            // closed; the pref is set and the scene started again before the roster is used.
            scene.Tap("TabMANAGER", "OnClick");
            Assert.True(scene.Logged("[message] This feature will open on Day 4"));
            Assert.False(GameManager.instance.popupManager.gameObject.activeSelf);
            Constant.SetBoolPref("manager_tut", true);
            scene.Start();
            ManagerData common = Hire(ManagerData.TYPE.COMMON, 1);
            ManagerData epic = Hire(ManagerData.TYPE.EPIC, 4);
            // The epic sorts ahead of the common. The common's roomIndex 17 is the second cell of
            // mine 1, shown as "Mine 2 - Cell 2", while the free epic shows an empty working text.
            common.roomIndex = 17;
            scene.Tap("TabMANAGER", "OnClick");
            List<ButtonManager> shown = Buttons("PopupManager");
            Assert.Equal(new[] { epic, common }, shown.Select(b => b.Data));
            Assert.Equal(new[] { epic.name, "Lv.1", "", "ui_card_epic_2" },
                new[] { shown[0].textName.text, shown[0].textLevel.text, shown[0].textWorking.text, shown[0].rarelity.sprite.name });
            Assert.Equal("Mine 2 - Cell 2", shown[1].textWorking.text);
            Assert.Equal(84, shown[0].starPoints.sizeDelta.x);
            // The count shows hired guardians over slots, 2/10. Buying a slot without money fails,
            // and the video path adds one, giving 2/11.
            Assert.Equal("2/10", TestScene.Text("PopupManager/totalCount"));
            scene.Tap("PopupManager", "OnMoreSlot");
            scene.Tap("PopupMoreSlot", "OnBuyClick");
            Assert.True(scene.Logged("[message] Not enough money"));
            scene.Tap("PopupMoreSlot", "OnVideoClick");
            Assert.Equal("2/11", TestScene.Text("PopupManager/totalCount"));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void SortCyclesFromRarityAndWrapsMaxToLevel()
    {
        using (TestScene scene = new TestScene())
        {
            ManagerData strong = Hire(ManagerData.TYPE.COMMON, 3);
            ManagerData rare = Hire(ManagerData.TYPE.RARE, 1);
            // The rare is first because the list opens sorted by rarity; level 9 lets the common
            // lead once the sort is by level.
            strong.level = 9;
            GameManager.instance.popupManager.Active();
            Assert.Equal(rare, Buttons("PopupManager")[0].Data);
            string[] names = new string[5];
            for (int i = 0; i < 5; i++)
            {
                scene.Tap("PopupManager", "OnSort");
                names[i] = TestScene.Text("PopupManager/textSort");
                // The top row is checked only after the third and fifth taps, at i of 2 and 4.
                // Level puts the level 9 common first, and Rarity puts the rare back in front. The
                // labels cycle HP, Control, Level, Star, Rarity.
                if (i % 2 == 0 && i > 0) Assert.Equal(i == 2 ? strong : rare, Buttons("PopupManager")[0].Data);
            }
            Assert.Equal(new[] { "HP", "Control", "Level", "Star", "Rarity" }, names);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void DetailAssignsToTheRoomMovesAndRemoves()
    {
        using (TestScene scene = new TestScene())
        {
            RoomController.SetLevel(1, 1);
            ManagerData m = Hire(ManagerData.TYPE.RARE, 3);
            // A quarter of expMax fills the level bar to 0.25.
            m.exp = m.expMax / 4;
            RoomController room0 = TestScene.Get<RoomController>("listRoom0"), room1 = TestScene.Get<RoomController>("listRoom1");
            scene.Tap("listRoom0", "RoomClick");
            scene.Tap("PopupChoseManager/grid/ManagerPrefab", "OnClickDetail");
            Assert.Equal(new[] { m.name, m.GetHealth().ToString(), m.GetControl().ToString(), m.GetAbilityDes(m.abilityType, m.abilityRate), "Lv.1", "Rare", "Empty" },
                new[] { "textName", "textHp", "textControl", "textAbility", "textLevel", "textType", "textPosition" }.Select(t => TestScene.Text("PopupManagerDetail/" + t)));
            Assert.Equal(0.25f, TestScene.Get<UnityEngine.UI.Image>("PopupManagerDetail/levelBar").fillAmount, 3);
            // A generated rare shows ModelNormal, and a free guardian offers btAssign.
            Assert.Equal("ModelNormal", Model().name);
            Assert.True(Program.Find("PopupManagerDetail/btAssign").activeSelf);
            scene.Tap("PopupManagerDetail", "Assign");
            Assert.Equal(m, room0.GetManagerData);
            // Assigning the same guardian to cell 1 takes it out of cell 0; its position text
            // shows cell 0 as "Mine 1 - Cell 1".
            scene.Tap("listRoom1", "RoomClick");
            scene.Tap("PopupChoseManager/grid/ManagerPrefab", "OnClickDetail");
            Assert.Equal("Mine 1 - Cell 1", TestScene.Text("PopupManagerDetail/textPosition"));
            scene.Tap("PopupManagerDetail", "Assign");
            Assert.Null(room0.GetManagerData);
            Assert.Equal(m, room1.GetManagerData);
            scene.Tap("PopupChoseManager/grid/ManagerPrefab", "OnClickDetail");
            // Opened from its own cell, the detail shows btRemove and Assign unassigns the
            // guardian, saving roomIndex -1 in manager_data.
            Assert.True(Program.Find("PopupManagerDetail/btRemove").activeSelf);
            scene.Tap("PopupManagerDetail", "Assign");
            Assert.Null(room1.GetManagerData);
            Assert.Contains("\"roomIndex\":-1", Constant.GetStringPref("manager_data"));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void DetailModelGoesByNameThenType()
    {
        using (TestScene scene = new TestScene())
        {
            PopupManagerDetail detail = GameManager.instance.popupManagerDetail;
            // A named guardian picks its model by name, ModelCaptain. A generated one falls back
            // to its type, ModelCommon, and can be fired.
            detail.Init(new ManagerData("Captain"));
            Assert.Equal("ModelCaptain", Model().name);
            detail.Init(new ManagerData(ManagerData.TYPE.COMMON, 1));
            Assert.Equal("ModelCommon", Model().name);
            Assert.True(Program.Find("PopupManagerDetail/btFire").activeSelf);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void FireAsksFirstNoBringsTheDetailBackYesRemovesAndSaves()
    {
        using (TestScene scene = new TestScene())
        {
            ManagerData m = Hire(ManagerData.TYPE.COMMON, 2);
            GameManager.instance.popupManager.Active();
            scene.Tap("PopupManager/grid/ManagerPrefab", "OnClickDetail");
            scene.Tap("PopupManagerDetail", "OnFired");
            Assert.Equal("Fire Guardian", TestScene.Text("PopupConfirm/textTitle"));
            // No closes the confirm popup and brings the detail back without removing anything.
            // Yes removes the guardian, drops it from manager_data and shows 0/10.
            scene.Tap("PopupConfirm", "OnNoClick");
            Assert.True(GameManager.instance.popupManagerDetail.gameObject.activeSelf);
            Assert.Contains(m, GameData.GetInstance().listManagerData.listManager);
            scene.Tap("PopupManagerDetail", "OnFired");
            scene.Tap("PopupConfirm", "OnYesClick");
            Assert.Empty(GameData.GetInstance().listManagerData.listManager);
            Assert.DoesNotContain(m.name, Constant.GetStringPref("manager_data"));
            Assert.Equal("0/10", TestScene.Text("PopupManager/totalCount"));
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void RoomPickerShowsTheCellAndFreesIt()
    {
        using (TestScene scene = new TestScene())
        {
            RoomController.SetLevel(1, 1);
            ManagerData m = Hire(ManagerData.TYPE.EPIC, 2);
            scene.Tap("listRoom1", "RoomClick");
            // An empty cell 1 is titled "Cell 1-2" with 0 HP and btEmpty shown, and RemoveManager
            // on it logs no errors.
            Assert.Equal(new[] { "Cell 1-2", "0" }, new[] { TestScene.Text("PopupChoseManager/textRoomName"), TestScene.Text("PopupChoseManager/textHp") });
            Assert.True(Program.Find("PopupChoseManager/btEmpty").activeSelf);
            scene.Tap("PopupChoseManager", "RemoveManager");
            scene.Tap("PopupChoseManager/grid/ManagerPrefab", "OnClickDetail");
            scene.Tap("PopupManagerDetail", "Assign");
            // Assigning shows the guardian's HP, its name and skill2. Removing sets roomIndex to
            // -1 and brings back the empty state.
            Assert.Equal(m.GetHealth().ToString(), TestScene.Text("PopupChoseManager/textHp"));
            Assert.Equal(m.name, TestScene.Text("PopupChoseManager/btManager/textName"));
            Assert.True(Program.Find("PopupChoseManager/skill2").activeSelf);
            scene.Tap("PopupChoseManager", "RemoveManager");
            Assert.Equal(-1, m.roomIndex);
            Assert.True(Program.Find("PopupChoseManager/btEmpty").activeSelf);
            Assert.False(Program.Find("PopupChoseManager/skill2").activeInHierarchy);
            Assert.Empty(scene.Errors());
        }
    }

    [Fact]
    public void RosterComesBackAfterARestart()
    {
        using (TestScene scene = new TestScene())
        {
            ManagerData m = Hire(ManagerData.TYPE.RARE, 2);
            m.level = 3;
            scene.Tap("listRoom0", "RoomClick");
            scene.Tap("PopupChoseManager/grid/ManagerPrefab", "OnClickDetail");
            scene.Tap("PopupManagerDetail", "Assign");
            // Two seconds of work in cell 0 give the level 3 rare some exp.
            scene.Run(2);
            float exp = m.exp;
            Assert.True(exp > 0);
            // The engine loop is paused before Start. The restored guardian keeps its name, level
            // 3 and cell 0, its exp lies between the saved value and 0.5 above it, and it is again
            // cell 0's manager.
            EngineLoop.Pause(true);
            scene.Start();
            ManagerData back = GameData.GetInstance().listManagerData.listManager.Single();
            Assert.Equal(new object[] { m.name, 3, 0 }, new object[] { back.name, back.level, back.roomIndex });
            Assert.InRange(back.exp, exp, exp + 0.5f);
            Assert.Equal(back, TestScene.Get<RoomController>("listRoom0").GetManagerData);
            Assert.Empty(scene.Errors());
        }
    }
}
