/*
 * Holds the fixed list of main missions and feeds game events into their progress. Hooks such as
 * KillMonster, MineCoin and RecruitGuardian call Progress, which updates every unclaimed mission
 * whose condition matches. GetMission picks the mission to show and Claim pays it out. The order
 * of the list decides which mission GetMission returns first.
 */
using System.Collections.Generic;

/// <summary>
/// The mission list and the progress hooks. Progress lives in MissionData's prefs
/// ("mission_process_" + id, "isClaim_" + id). conditionIndex: -1 = any; mine + 1 for mine
/// conditions; the global room index for UPGRADE_ROOM / UNLOCK_ROOM.
/// </summary>
public static class Mission
{
    /// <summary>
    /// Ids run from 1 to 10. Mission 10's conditionIndex of 16 is a global room index, because its
    /// condition is UNLOCK_ROOM.
    /// </summary>
    public static readonly List<MissionData> list = new List<MissionData>
    {
        Make(1, DALVEREX_BaseGameData.ConditionType.UPGRADE_ROOM, 0, 100, DALVEREX_BaseGameData.TypeReward.CASH, 10),
        Make(2, DALVEREX_BaseGameData.ConditionType.UNLOCK_ROOM, 1, 1, DALVEREX_BaseGameData.TypeReward.COIN, 500),
        Make(3, DALVEREX_BaseGameData.ConditionType.UNLOCK_ROOM, 2, 1, DALVEREX_BaseGameData.TypeReward.COIN, 1500),
        Make(4, DALVEREX_BaseGameData.ConditionType.FIGHT_MONSTER, -1, 1, DALVEREX_BaseGameData.TypeReward.CASH, 10),
        Make(5, DALVEREX_BaseGameData.ConditionType.KILL_MONSTER, 1, 3, DALVEREX_BaseGameData.TypeReward.CASH, 15),
        Make(6, DALVEREX_BaseGameData.ConditionType.RECRUIT, -1, 1, DALVEREX_BaseGameData.TypeReward.CASH, 10),
        Make(7, DALVEREX_BaseGameData.ConditionType.COLLECT_MINE_COIN, -1, 100000, DALVEREX_BaseGameData.TypeReward.CASH, 20),
        Make(8, DALVEREX_BaseGameData.ConditionType.UPGRADE_ROOM, 2, 50, DALVEREX_BaseGameData.TypeReward.COIN, 20000),
        Make(9, DALVEREX_BaseGameData.ConditionType.KILL_MONSTER, -1, 10, DALVEREX_BaseGameData.TypeReward.MEDAL, 5),
        Make(10, DALVEREX_BaseGameData.ConditionType.UNLOCK_ROOM, 16, 1, DALVEREX_BaseGameData.TypeReward.CASH, 30),
    };

    /// <summary>
    /// Every mission built here gets the MAIN mission type.
    /// </summary>
    static MissionData Make(int id, DALVEREX_BaseGameData.ConditionType type, int index, double require,
        DALVEREX_BaseGameData.TypeReward reward, double number)
    {
        MissionData m = new MissionData();
        m.mainID = id;
        m.conditionType = type;
        m.conditionIndex = index;
        m.require = require;
        m.rewardType = reward;
        m.number = number;
        m.misionType = DALVEREX_BaseGameData.MissionType.MAIN;
        return m;
    }

    /// <summary>First unclaimed mission of that condition, or the first unclaimed one for null.</summary>
    public static MissionData GetMission(DALVEREX_BaseGameData.ConditionType? type)
    {
        foreach (MissionData m in list)
        {
            // A lifted comparison with a null type is false, so the null check is the only thing
            // that accepts any condition.
            if (!m.IsClaim() && (type == null || m.conditionType == type))
            {
                return m;
            }
        }
        return null;
    }

    /// <summary>Adds value (or sets it, when add is false) on each unclaimed mission of that condition and index.</summary>
    public static void Progress(DALVEREX_BaseGameData.ConditionType type, int conditionIndex, double value, bool add = true)
    {
        foreach (MissionData m in list)
        {
            // A mission with index -1 accepts any index. For example, KillMonster(0) passes index
            // 1, so mission 5 (index 1) and mission 9 (index -1) each gain one kill.
            if (m.conditionType != type || m.IsClaim() || (m.conditionIndex != -1 && m.conditionIndex != conditionIndex))
            {
                continue;
            }
            double now = m.GetCurrentProcess();
            if (add)
            {
                m.UpdateProcess(now + value);
            }
            else if (value > now)
            {
                m.UpdateProcess(value);
            }
        }
    }

    public static void KillMonster(int mineIndex)
    {
        // Each call counts one kill, and the mine index is shifted by one to match the
        // conditionIndex convention.
        Progress(DALVEREX_BaseGameData.ConditionType.KILL_MONSTER, mineIndex + 1, 1);
    }

    /// <summary>Credits mine coins and counts them for COLLECT_MINE_COIN.</summary>
    public static void MineCoin(double amount)
    {
        VangManager.GetInstance().AddVang(amount);
        // The current mine is passed as index + 1, the same offset that KillMonster uses.
        Progress(DALVEREX_BaseGameData.ConditionType.COLLECT_MINE_COIN, GameManager.CurrentMineIndex + 1, amount);
    }

    public static void RecruitGuardian()
    {
        Progress(DALVEREX_BaseGameData.ConditionType.RECRUIT, -1, 1);
    }

    /// <summary>Pays a mission's reward once; false when incomplete or already claimed.</summary>
    public static bool Claim(MissionData m)
    {
        if (m == null || m.IsClaim() || !m.IsComplete())
        {
            return false;
        }
        // The mission is marked claimed before the reward is paid, so the IsClaim check above
        // turns away a second payout.
        m.Claim();
        if (m.rewardType == DALVEREX_BaseGameData.TypeReward.COIN)
        {
            VangManager.GetInstance().AddVang(m.number);
        }
        else if (m.rewardType == DALVEREX_BaseGameData.TypeReward.CASH)
        {
            // Cash is truncated to an int. Any reward type other than COIN or CASH is added to the
            // medal total.
            VangManager.GetInstance().TotalTien += (int)m.number;
        }
        else
        {
            VangManager.GetInstance().TotalHuyChuong += m.number;
        }
        return true;
    }
}
