/*
 * Holds one mission's settings and keeps its progress and claimed flag in stored preferences keyed
 * by id, so they last beyond the object. UpdateProcess writes new progress only while the mission
 * is incomplete, and it logs a mission event at the moment the mission becomes complete. Claim
 * sets the flag and logs again. GetProcess and GetTextProcess read the cached currentProcess,
 * which GetCurrentProcess and UpdateProcess refresh, so call one of those first to get fresh
 * figures. GetDescription builds localized text whose arguments depend on the condition type.
 */
using UnityEngine;
using Firebase.Analytics;
using System;

[System.Serializable]
public class MissionData
{
    /// <summary>
    /// Key suffix for the stored progress and claim flag; two missions sharing it share both.
    /// </summary>
    public int mainID;
    public DALVEREX_BaseGameData.TypeReward rewardType;
    /// <summary>
    /// Usually a mine number counted from 1 (titles use it minus 1), with -1 for any; UNLOCK_ROOM
    /// and UPGRADE_ROOM read it as a room index, BUILD_HOUSE as a skill.
    /// </summary>
    public int conditionIndex;
    public DALVEREX_BaseGameData.ConditionType conditionType;
    /// <summary>
    /// Target that progress must reach; FIGHT_BOSS and UNLOCK_ROOM complete at 1 instead, and
    /// FIGHT_BOSS reuses require as its mine number in text.
    /// </summary>
    public double require;
    public double number;
    public DALVEREX_BaseGameData.MissionType misionType;
    /// <summary>
    /// Cached progress, refreshed only by GetCurrentProcess (also reached through IsComplete) and
    /// UpdateProcess.
    /// </summary>
    private double currentProcess;

    public double GetCurrentProcess()
    {
        string missionProcess = Constant.GetStringPref("mission_process_" + mainID, "0");
        currentProcess = Convert.ToDouble(missionProcess);
        return currentProcess;
    }

    public bool IsClaim()
    {
        return Constant.GetBoolPref("isClaim_" + mainID, false);
    }


    /// <summary>
    /// Static forms read the same keys as the instance methods, for a mission known only by id,
    /// without needing a MissionData.
    /// </summary>
    public static bool IsClaim(int id)
    {
        return Constant.GetBoolPref("isClaim_" + id, false);
    }
    public static double GetProcess (int id)
    {
        string missionProcess = Constant.GetStringPref("mission_process_" + id, "0");
        double ctProcess = Convert.ToDouble(missionProcess);
        return ctProcess;
    }

    /// <summary>
    /// Writes progress directly, skipping UpdateProcess's completion check and event, and leaves
    /// every instance's cached currentProcess unchanged.
    /// </summary>
    public static void SetProcess(int id,double process)
    {
        Constant.SetStringPref("mission_process_" + id, process.ToString());
        
    }
    public void Claim()
    {
        // The flag is set before logging; no check of IsComplete or of an earlier claim is made
        // here, so repeated calls log the event again.
        Constant.SetBoolPref("isClaim_" + mainID, true);
        Parameter[] parameters = new Parameter[2]{new Parameter("id", mainID.ToString()), new Parameter("action", "claim")};
        Constant.LogFirebaseEvent("mission", parameters);
        // Only MAIN missions record the claimed id as a user property, so it ends up holding the
        // last main mission claimed.
        if (misionType == DALVEREX_BaseGameData.MissionType.MAIN)
            Constant.LogUserProperty("mission",mainID.ToString());
    }
    public bool IsComplete()
    {
        // For example, a FIGHT_BOSS mission completes once progress reaches 1 whatever require
        // holds, while a COLLECT_MINE_COIN mission with require 500 needs 500.
        if (conditionType == DALVEREX_BaseGameData.ConditionType.FIGHT_BOSS || conditionType==DALVEREX_BaseGameData.ConditionType.UNLOCK_ROOM)
            return GetCurrentProcess() >= 1;
        else
        return GetCurrentProcess() >= require;
    }

    public void UpdateProcess(double newProcess)
    {
        // Checking first keeps a finished mission's progress frozen, so later updates neither
        // lower it nor log complete twice.
        bool isComplete = IsComplete();

        if (isComplete == false)
        {
            // The new value replaces the old rather than adding to it, so callers pass the running
            // total.
            currentProcess = newProcess;
            Constant.SetStringPref("mission_process_" + mainID, currentProcess.ToString());
            // Re-reads the value just written, so the complete event fires only on the call that
            // crosses the target.
            if (IsComplete())
            {
                Parameter[] parameters = new Parameter[2] { new Parameter("id", mainID.ToString()), new Parameter("action", "complete") };
                Constant.LogFirebaseEvent("mission", parameters);
            }
        }
    }


    public float GetProcess()
    {
        float process;
        // For example, 30 out of a require of 120 gives 0.25. A require of 0 yields infinity or
        // NaN, and Clamp turns these into 1 or 0. FIGHT_BOSS and UNLOCK_ROOM count against 1, as
        // IsComplete does, since their require is no count.
        if (conditionType == DALVEREX_BaseGameData.ConditionType.FIGHT_BOSS || conditionType == DALVEREX_BaseGameData.ConditionType.UNLOCK_ROOM)
            process = (float)currentProcess;
        else
            process = (float)(currentProcess / require);
        process = Mathf.Clamp(process, 0, 1);
        return process;
    }

    public string GetTextProcess()
    {
        string process=string.Empty;
        switch (conditionType)
        {
            case DALVEREX_BaseGameData.ConditionType.COIN_VELOCITY:
            case DALVEREX_BaseGameData.ConditionType.COLLECT_MINE_COIN:
            case DALVEREX_BaseGameData.ConditionType.COLLECT_HAPPY_COIN:
                process = Constant.ToDoubleString(currentProcess) + "/" + Constant.ToDoubleString(require);
                break;
            case DALVEREX_BaseGameData.ConditionType.FIGHT_BOSS:
                process = "0/1";
                break;
            default:
                process = currentProcess.ToString("N0") + "/" + require.ToString("N0");
                break;

        }
        return process;
    }

    public string GetDescription()
    {
        string text = string.Empty;
        string textCondition = string.Empty;
        // Each case fills a localized template whose placeholder order differs: KILL_MONSTER
        // passes require before the mine, FIGHT_BOSS passes conditionIndex last, and the -1
        // fallback words are plain English, not localized.
        switch (conditionType)
        {
            case DALVEREX_BaseGameData.ConditionType.ACTIVE_BOOST:
                // Mine numbers count from 1, so conditionIndex 3 looks up mineTitle2.
                text = string.Format(CustomLocalization.Get("ACTIVE_BOOST_des"), CustomLocalization.Get("mineTitle" + (conditionIndex - 1)), require);
                break;
            case DALVEREX_BaseGameData.ConditionType.ACTIVE_BOOST_GUARDIAN:
                if (conditionIndex == -1) textCondition = "any cell";
                else
                    textCondition = CustomLocalization.Get("mineTitle" + (conditionIndex - 1));
                text = string.Format(CustomLocalization.Get("ACTIVE_BOOST_GUARDIAN_des"),textCondition, require);
                break;
            case DALVEREX_BaseGameData.ConditionType.BUILD_CITY:
                text = string.Format(CustomLocalization.Get("BUILD_CITY_des"), require);
                break;
            case DALVEREX_BaseGameData.ConditionType.BUILD_HOUSE:
                if (conditionIndex == -1) textCondition = "any";
                else
                    textCondition = ResetSkillItem.GetSkillName(conditionIndex);
                text = string.Format(CustomLocalization.Get("BUILD_HOUSE_des"), textCondition, require);
                break;
            case DALVEREX_BaseGameData.ConditionType.COIN_VELOCITY:
                if (conditionIndex == -1) textCondition = "Total mines";
                else
                    textCondition = CustomLocalization.Get("mineTitle" + (conditionIndex - 1));
                text = string.Format(CustomLocalization.Get("COIN_VELOCITY_des"), textCondition, Constant.ToDoubleString(require));
                break;
            case DALVEREX_BaseGameData.ConditionType.COLLECT_HAPPY_COIN:
                if (conditionIndex == -1) textCondition = "any mines";
                else
                    textCondition = CustomLocalization.Get("mineTitle" + (conditionIndex - 1));
                text = string.Format(CustomLocalization.Get("COLLECT_HAPPY_COIN_des"), textCondition, Constant.ToDoubleString(require));
                break;
            case DALVEREX_BaseGameData.ConditionType.COLLECT_MINE_COIN:
                if (conditionIndex == -1) textCondition = "Total mines";
                else
                    textCondition = CustomLocalization.Get("mineTitle" + (conditionIndex - 1));
                text = string.Format(CustomLocalization.Get("COLLECT_MINE_COIN_des"),textCondition, Constant.ToDoubleString(require));
                break;
            case DALVEREX_BaseGameData.ConditionType.EQUIP_GUARDIAN:
                if (conditionIndex == -1) textCondition = "any mines";
                else
                    textCondition = CustomLocalization.Get("mineTitle" + (conditionIndex - 1));
                text = string.Format(CustomLocalization.Get("EQUIP_GUARDIAN_des"), textCondition, require);
             break;
            case DALVEREX_BaseGameData.ConditionType.FEED_PRISONER:
                if (conditionIndex == -1) textCondition = "any mines";
                else
                    textCondition = CustomLocalization.Get("mineTitle" + (conditionIndex - 1));
                text = string.Format(CustomLocalization.Get("FEED_PRISONER_des"), textCondition, require);
             break;
            case DALVEREX_BaseGameData.ConditionType.FIGHT_BOSS:
                // FIGHT_BOSS swaps roles: require, cast to int, names the mine, and conditionIndex
                // fills the second placeholder.
                if (this.require == -1) textCondition = "any mines";
                else
                    textCondition = CustomLocalization.Get("mineTitle" + ((int)this.require - 1));
                text = string.Format(CustomLocalization.Get("FIGHT_BOSS_des"), textCondition, conditionIndex);
              break;
            case DALVEREX_BaseGameData.ConditionType.FIGHT_MONSTER:
                if (conditionIndex == -1) textCondition = "any";
                else
                    textCondition = "level "+ conditionIndex;
                text = string.Format(CustomLocalization.Get("FIGHT_MONSTER_des"), textCondition);
             break;
            case DALVEREX_BaseGameData.ConditionType.GUARDIAN_LEVEL:
                // The first placeholder is fixed at 1.
                text = string.Format(CustomLocalization.Get("GUARDIAN_LEVEL_des"), 1, require);
             break;
            case DALVEREX_BaseGameData.ConditionType.HELP_GUARDIAN:
                text = string.Format(CustomLocalization.Get("HELP_GUARDIAN_des"), require);
             break;
            case DALVEREX_BaseGameData.ConditionType.KILL_MONSTER:
                if (conditionIndex == -1) textCondition = "any mines";
                else
                    textCondition = CustomLocalization.Get("mineTitle" + (conditionIndex - 1));
                text = string.Format(CustomLocalization.Get("KILL_MONSTER_des"), require, textCondition);
             break;
        case DALVEREX_BaseGameData.ConditionType.RECRUIT:
                text = string.Format(CustomLocalization.Get("RECRUIT_des"), require);
             break;
            case DALVEREX_BaseGameData.ConditionType.RESET_MINE:
                if (conditionIndex == -1) textCondition = "any mines";
                else
                    textCondition = CustomLocalization.Get("mineTitle" + (conditionIndex - 1));
                text = string.Format(CustomLocalization.Get("RESET_MINE_des"), textCondition, require);
             break;
        case DALVEREX_BaseGameData.ConditionType.UNLOCK_BARRIER:
                if (conditionIndex == -1) textCondition = "any mines";
                else
                    textCondition = CustomLocalization.Get("mineTitle" + (conditionIndex - 1));
                   text = string.Format(CustomLocalization.Get("UNLOCK_BARRIER_des"), textCondition, require);
             break;
        case DALVEREX_BaseGameData.ConditionType.UNLOCK_MINE:
                if (conditionIndex == -1) textCondition = "any mines";
                else
                    textCondition = CustomLocalization.Get("mineTitle" + (conditionIndex - 1));
                text = string.Format(CustomLocalization.Get("UNLOCK_MINE_des"), textCondition);
             break;
        case DALVEREX_BaseGameData.ConditionType.UNLOCK_ROOM:
                if (this.require == -1) textCondition = "any mines";
                else
                {
                    // Rooms come 16 to a mine: conditionIndex 20 gives mineTitle1 and room 20 % 16
                    // + 1 = 5, while indexes 32 and above all use mineTitle2.
                    if (conditionIndex < 16) textCondition = CustomLocalization.Get("mineTitle" + 0);
                    else if (conditionIndex < 32) textCondition = CustomLocalization.Get("mineTitle" + 1);
                    else textCondition = CustomLocalization.Get("mineTitle" + 2);
                }
                text = string.Format(CustomLocalization.Get("UNLOCK_ROOM_des"), textCondition, (conditionIndex % 16 + 1));
             break;
        case DALVEREX_BaseGameData.ConditionType.UPGRADE_ROOM:
               // The mine and the cell are the room's own, counted from the mines' start rooms.
               int roomMine = Constant.GetMineOfRoom(conditionIndex);
               // The cell number counts from 1 within the mine, so a conditionIndex equal to
               // START_ROOM[roomMine] shows as cell 1.
               text = string.Format(CustomLocalization.Get("UPGRADE_ROOM_des"), CustomLocalization.Get("mineTitle" + roomMine), (conditionIndex - Constant.START_ROOM[roomMine] + 1), require);
             break;
        }

        // Condition types without a case return an empty string.
        return text;
    }
}
