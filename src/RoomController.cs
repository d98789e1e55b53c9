/*
 * Runs one room of a mine. Its level is a pref per global room index, and the static helpers read
 * and write it, so unlock checks work for any room without an instance. Taps unlock the room or
 * buy levels in steps that halt at each tier level (99, 199, ...), where payment goes through
 * PopupPromote and OnUpgradeRoom1 instead. Income comes from DALVEREX_FormulaSystem scaled by the
 * guardian whose roomIndex equals this room, and each frame Update feeds that guardian exp,
 * records whether it may level up and repaints RoomUI.
 */
using UnityEngine;

/// <summary>
/// One room (cell). Its level lives in pref "room_level" + index (0 = locked; room 0 starts at 1).
/// GameManager credits the production of the mine on screen every second; the guardian gains exp.
/// </summary>
public class RoomController : MonoBehaviour
{
    /// <summary>
    /// Stays -1 until Setup assigns the global index; while it is negative, Update does nothing and
    /// GetManagerData finds no guardian.
    /// </summary>
    public int index = -1;
    public Transform roomModel;
    public Transform guardPoint;
    public RoomUI roomUI;
    /// <summary>
    /// Set each frame from GainExp, and cleared after a level-up and whenever a guardian is removed
    /// from or placed in this room; it gates OnLevelUpClick and the level-up button.
    /// </summary>
    bool canLevelUp;

    public static int GetLevel(int globalRoomIndex)
    {
        // Room 0 defaults to level 1, so the first room is open before any pref is written.
        return Constant.GetIntPref("room_level" + globalRoomIndex, globalRoomIndex == 0 ? 1 : 0);
    }

    public static void SetLevel(int globalRoomIndex, int level)
    {
        Constant.SetIntPref("room_level" + globalRoomIndex, level);
    }

    public static bool IsUnlock(int globalRoomIndex)
    {
        return GetLevel(globalRoomIndex) > 0;
    }

    public void Setup(int globalRoomIndex)
    {
        index = globalRoomIndex;
        if (guardPoint != null && roomModel != null)
        {
            // Passing false keeps local values, so the fixed offset below is measured in the
            // model's space.
            guardPoint.SetParent(roomModel, false);
            guardPoint.localPosition = new Vector3(-0.4f, -0.15f, 0);
        }
    }

    public bool IsLock()
    {
        return !IsUnlock(index);
    }

    public int GetUpgradeTime()
    {
        return GetLevel(index);
    }

    public int GetLocalIndex()
    {
        // Global index minus the first room index of its mine, e.g. in a mine starting at room 10,
        // room 12 has local index 2.
        return index - Constant.START_ROOM[Constant.GetMineOfRoom(index)];
    }

    public ManagerData GetManagerData
    {
        get
        {
            // A linear scan on each access, which Update makes every frame; the first guardian
            // assigned to this room wins.
            foreach (ManagerData m in GameData.GetInstance().listManagerData.listManager)
            {
                if (m.roomIndex == index && index >= 0)
                {
                    return m;
                }
            }
            return null;
        }
    }

    public double GetPrisoner()
    {
        return DALVEREX_FormulaSystem.ResetSystemGeneratorTotalPrisoner(index, GetUpgradeTime());
    }

    /// <summary>Guardian bonus: +1% per control point, plus its INCOME_BOOST rates.</summary>
    float GuardianMulti()
    {
        ManagerData m = GetManagerData;
        if (m == null)
        {
            return 1;
        }
        // Worked example: control 20 and one INCOME_BOOST slot at rate 0.5 give 1 + 0.2 + 0.5 =
        // 1.7; when both ability slots are INCOME_BOOST, both rates add.
        float multi = 1 + m.GetControl() / 100f;
        if (m.abilityType == ManagerData.TYPE_ABILITY.INCOME_BOOST)
        {
            multi += m.abilityRate;
        }
        if (m.abilityType1 == ManagerData.TYPE_ABILITY.INCOME_BOOST)
        {
            multi += m.abilityRate1;
        }
        return multi;
    }

    /// <summary>Guardian bonus times 2 while the coin boost runs.</summary>
    public float GetMultiValue()
    {
        return GuardianMulti() * (BoostManager.IsBoost(BoostManager.BoostType.COIN) ? 2 : 1);
    }

    public double GetBaseProduction()
    {
        return DALVEREX_FormulaSystem.RoomIncome(index, GetUpgradeTime()) * GuardianMulti();
    }

    public double GetCurrentProduction()
    {
        return DALVEREX_FormulaSystem.RoomIncome(index, GetUpgradeTime()) * GetMultiValue();
    }

    /// <summary>Levels the next upgrade tap buys: the UpgradeType step, stopping below the next star tier.</summary>
    int GetStepCount(int level)
    {
        int step = GameManager.instance.UpgradeType == GameManager.UPGRADE_TYPE.X100 ? 100
            : GameManager.instance.UpgradeType == GameManager.UPGRADE_TYPE.X10 ? 10 : 1;
        // Caps the step at the next tier level. At level 150 with X100 the cap is 200 - 1 - 150 =
        // 49, so the tap lands on 199. At 199 itself the cap is 0, which is why OnUpgradeRoom
        // diverts tier levels first and RefreshUI clamps the count to 1.
        return Mathf.Min(step, (level / 100 + 1) * 100 - 1 - level);
    }

    bool Pay(double price)
    {
        if (VangManager.GetInstance().TotalVang < price)
        {
            GameManager.instance.ShowMessage(CustomLocalization.Get("not_enough_money"));
            return false;
        }
        VangManager.GetInstance().TotalVang -= price;
        SoundManager.PlaySound("upgrade");
        return true;
    }

    void SetLevelAndCount(int level)
    {
        SetLevel(index, level);
        Mission.Progress(DALVEREX_BaseGameData.ConditionType.UPGRADE_ROOM, index, level, false);
    }

    /// <summary>Upgrade tap: pays and adds the step; at a star tier (99, 199, ...) opens PopupPromote instead.</summary>
    public void OnUpgradeRoom()
    {
        int level = GetUpgradeTime();
        if (level <= 0)
        {
            return;
        }
        if (level >= DALVEREX_FormulaSystem.MAX_LEVEL)
        {
            GameManager.instance.ShowMessage(CustomLocalization.Get("max_level"));
            return;
        }
        // At 99, 199, ... the step would be 0, so the promote popup takes over with its own price.
        if ((level + 1) % 100 == 0)
        {
            GameManager.instance.popupPromote.Init(this, DALVEREX_FormulaSystem.PromotePrice(index, level));
            return;
        }
        int count = GetStepCount(level);
        if (Pay(DALVEREX_FormulaSystem.UpgradePrice(index, level, count)))
        {
            SetLevelAndCount(level + count);
        }
    }

    /// <summary>The star-tier upgrade PopupPromote confirms.</summary>
    public void OnUpgradeRoom1()
    {
        int level = GetUpgradeTime();
        // Checked again because the level may have changed since the popup opened; away from a
        // tier level this does nothing.
        if (level <= 0 || (level + 1) % 100 != 0)
        {
            return;
        }
        if (Pay(DALVEREX_FormulaSystem.PromotePrice(index, level)))
        {
            SetLevelAndCount(level + 1);
            SoundManager.PlaySound("victory");
        }
    }

    /// <summary>Unlocks this room when the one before it is open and no monster blocks it.</summary>
    public void OnUnlockClick()
    {
        if (!IsLock())
        {
            return;
        }
        // Rooms unlock in global index order across mines; room 0 has no predecessor to check.
        if (index > 0 && !IsUnlock(index - 1))
        {
            GameManager.instance.ShowMessage(CustomLocalization.Get("unlock_previous"));
            return;
        }
        if (IsMonsterRoom())
        {
            GameManager.instance.ShowMessage(CustomLocalization.Get("monster_block"));
            return;
        }
        if (!Pay(DALVEREX_FormulaSystem.UnlockPrice(index)))
        {
            return;
        }
        SetLevel(index, 1);
        int mine = Constant.GetMineOfRoom(index);
        // The first room of any mine after mine 0 also marks that mine unlocked; UNLOCK_MINE
        // progress uses the 1-based mine number.
        if (mine > 0 && index == Constant.START_ROOM[mine])
        {
            Constant.SetBoolPref("mine_unlock" + mine, true);
            Mission.Progress(DALVEREX_BaseGameData.ConditionType.UNLOCK_MINE, mine + 1, 1, false);
        }
        Mission.Progress(DALVEREX_BaseGameData.ConditionType.UNLOCK_ROOM, index, 1, false);
        if (index == 1)
        {
            GameManager.instance.tutorialView.ActiveMissionUnlockRoom3();
        }
    }

    bool IsMonsterRoom()
    {
        MonsterEventData ev = GameManager.instance.MonsterEvent;
        // The event's roomID is one less than the local index it blocks, so roomID 0 blocks the
        // second room of its mine.
        return ev != null && ev.mineID == Constant.GetMineOfRoom(index) && ev.roomID + 1 == GetLocalIndex();
    }

    /// <summary>Tap on the room: the monster room fights; an open room opens its guardian choice.</summary>
    public void RoomClick()
    {
        if (IsMonsterRoom())
        {
            GameManager.instance.OnTapMonster(this);
        }
        else if (!IsLock())
        {
            GameManager.instance.popupChoseManager.Active(this);
        }
    }

    public void HideHandTap()
    {
        if (roomUI != null && roomUI.handTap != null)
        {
            roomUI.handTap.SetActive(false);
        }
    }

    /// <summary>Level-up tap, offered when the guardian's exp bar is full.</summary>
    public void OnLevelUpClick()
    {
        ManagerData m = GetManagerData;
        if (m == null || !canLevelUp)
        {
            return;
        }
        Vector2 gain = m.LevelUp();
        canLevelUp = false;
        SoundManager.PlaySound("upgrade");
        GameManager.instance.ShowMessage(m.name + " Lv " + m.level + ": +" + gain.x + " HP, +" + gain.y + " control");
    }

    void OnEnable()
    {
        // Every enabled room receives every guardian event, so the handlers filter by room index;
        // unsubscribing in OnDisable keeps disabled or destroyed rooms off the static events.
        GameManager.OnRemoveManager += OnRemoveManager;
        GameManager.OnChangeManager += OnChangeManager;
    }

    void OnDisable()
    {
        GameManager.OnRemoveManager -= OnRemoveManager;
        GameManager.OnChangeManager -= OnChangeManager;
    }

    void OnRemoveManager(int roomIndex)
    {
        if (roomIndex == index)
        {
            canLevelUp = false;
        }
    }

    /// <summary>A guardian moved into this room: any other guardian here leaves it.</summary>
    void OnChangeManager(ManagerData data)
    {
        if (data.roomIndex != index)
        {
            return;
        }
        foreach (ManagerData m in GameData.GetInstance().listManagerData.listManager)
        {
            if (m != data && m.roomIndex == index)
            {
                // -1 leaves the displaced guardian without a room, so only the arriving guardian
                // stays assigned here.
                m.roomIndex = -1;
            }
        }
        canLevelUp = false;
        Mission.Progress(DALVEREX_BaseGameData.ConditionType.EQUIP_GUARDIAN, Constant.GetMineOfRoom(index) + 1, 1);
    }

    void Update()
    {
        if (index < 0)
        {
            return;
        }
        int level = GetUpgradeTime();
        ManagerData m = GetManagerData;
        if (level > 0 && m != null)
        {
            // The exp added is the room's star count for its level, once per Update call and not
            // scaled by frame time; the flag follows GainExp's latest answer.
            canLevelUp = m.GainExp(DALVEREX_FormulaSystem.GetStar(level));
        }
        if (roomUI != null)
        {
            RefreshUI(level, m);
        }
    }

    void RefreshUI(int level, ManagerData m)
    {
        bool locked = level <= 0;
        roomUI.lockView.SetActive(locked);
        roomUI.btUnlock.gameObject.SetActive(locked && (index == 0 || IsUnlock(index - 1)));
        roomUI.textUnlockPrice.text = locked ? Constant.ToDoubleString(DALVEREX_FormulaSystem.UnlockPrice(index)) : "";
        roomUI.textCoinValue.text = locked ? "" : Constant.ToDoubleString(GetCurrentProduction()) + "/s";
        roomUI.processCoin.fillAmount = locked ? 0 : GameManager.instance.coinTime;
        roomUI.textUpgradeProcess.text = locked ? "" : "Lv " + level;
        // Fraction of the current hundred levels, e.g. level 150 fills half; a locked room at
        // level 0 shows empty.
        roomUI.processUpgrade.fillAmount = level % 100 / 100f;
        // Shows what the next tap would charge: the promote price at a tier level, else the step
        // price with the count clamped to at least 1.
        roomUI.textPrice.text = locked ? "" : Constant.ToDoubleString((level + 1) % 100 == 0
            ? DALVEREX_FormulaSystem.PromotePrice(index, level)
            : DALVEREX_FormulaSystem.UpgradePrice(index, level, Mathf.Max(1, GetStepCount(level))));
        roomUI.btUpgrade.SetActive(!locked);
        roomUI.btLevelUp.SetActive(canLevelUp);
        roomUI.textManager.text = m != null ? m.name : "";
    }
}
