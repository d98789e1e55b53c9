/*
 * Rolls and prices one expedition offer. The constructor sets the duration and the number of
 * rewards from the tier, then rolls each reward kind separately with GetRewardType. GetListReward
 * later turns those kinds into concrete ChestItems, using the manager bonus, the current income
 * and a prison-based limit. The offer round-trips through JsonUtility, so callers can keep it as a
 * string pref and rebuild it with the rolled kinds intact.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ExpeditionData
{
    /// <summary>
    /// Callers divide this by 3600 to show whole hours, so 3600, 10800 and 21600 display as 1h, 3h
    /// and 6h.
    /// </summary>
    public int timeLoad;
    /// <summary>
    /// Rolled reward kinds: two for COMMON, three for RARE, four for EPIC.
    /// </summary>
    public REWARD_TYPE[] listType;
    public ExpeditionItem.EXPEDITION_TYPE type;

    public enum REWARD_TYPE
    {
        COIN, CASH, CARD, MEDAL
    }

    /// <summary>
    /// Each slot calls GetRewardType on its own, so an offer can repeat a kind, e.g. a COMMON offer
    /// rolling COIN twice.
    /// </summary>
    public ExpeditionData(ExpeditionItem.EXPEDITION_TYPE pType)
    {
        type = pType;
        switch (pType)
        {
            case ExpeditionItem.EXPEDITION_TYPE.COMMON:
                timeLoad = 3600;
                listType = new REWARD_TYPE[2];
                listType[0] = GetRewardType(pType);
                listType[1] = GetRewardType(pType);
                break;
            case ExpeditionItem.EXPEDITION_TYPE.RARE:
                timeLoad = 10800;
                listType = new REWARD_TYPE[3];
                listType[0] = GetRewardType(pType);
                listType[1] = GetRewardType(pType);
                listType[2] = GetRewardType(pType);
                break;
            case ExpeditionItem.EXPEDITION_TYPE.EPIC:
                timeLoad = 21600;
                listType = new REWARD_TYPE[4];
                listType[0] = GetRewardType(pType);
                listType[1] = GetRewardType(pType);
                listType[2] = GetRewardType(pType);
                listType[3] = GetRewardType(pType);
                break;
        }
    }

    public List<ChestItem> GetListReward(int totalBonus)
    {
        // Turns the percentage into a multiplier: a bonus of 50 gives 1.5, and 0 leaves rewards at
        // their base.
        float numBonus = totalBonus / 100f + 1;
        List<ChestItem> result = new List<ChestItem>();
        int prisonCount = Constant.GetTotalPrisonAllMine();
        // Only MEDAL rewards use this limit.
        int limit = Constant.GetResetRewardValue(prisonCount);

        ChestItem item;
        int baseCoin = 0;
        int baseCash = 0;
        float baseMedal = 0;

        if (type == ExpeditionItem.EXPEDITION_TYPE.COMMON)
        {
            baseCoin = 7200;
            baseCash = 3;
            baseMedal = 0.05f;
        }
        else if (type == ExpeditionItem.EXPEDITION_TYPE.RARE)
        {
            baseCoin = 16000;
            baseCash = 7;
            baseMedal = 0.0625f;
        }
        else if (type == ExpeditionItem.EXPEDITION_TYPE.EPIC)
        {
            baseCoin = 27000;
            baseCash = 10;
            baseMedal = 0.1f;
        }

        for (int i = 0; i < listType.Length; i++)
        {
            switch (listType[i])
            {
                case REWARD_TYPE.CARD:
                    // Range(0, 100) returns 0..99: 99 for a roll of 99 (1 in 100), 80 for rolls
                    // 81..98 (18 in 100) and 0 otherwise.
                    int val = UnityEngine.Random.Range(0, 100);
                    if (val >= 99)
                    {
                        val = 99;
                    }
                    else if (val > 80)
                    {
                        val = 80;
                    }
                    else
                    {
                        val = 0;
                    }
                    item = new ChestItem(ChestItem.ITEM_TYPE.CARD, 0, val);
                    result.Add(item);
                    break;
                case REWARD_TYPE.CASH:
                    // With COMMON and a bonus of 50, 3 * 1.5 passes 4.5 as the float value, and
                    // the int value is truncated to 4.
                    item = new ChestItem(ChestItem.ITEM_TYPE.CASH, (baseCash * numBonus), (int)(baseCash * numBonus));
                    result.Add(item);
                    break;
                case REWARD_TYPE.COIN:
                    // Income is read when the rewards are built, not when the offer was rolled.
                    item = new ChestItem(ChestItem.ITEM_TYPE.COIN, baseCoin * GameManager.instance.GetCurrentIncome() * numBonus, 0);
                    result.Add(item);
                    break;
                case REWARD_TYPE.MEDAL:
                    // val is the variable declared in the CARD section; C# scopes it to the whole
                    // switch block, and this section assigns it before use. For example, a limit
                    // of 200 on COMMON gives (int)10.0 = 10, and with a bonus of 50 the second
                    // value is 15; a limit of 40 gives 2, which is raised to the floor of 5.
                    val = Mathf.Max(5, (int)(limit * baseMedal));
                    item = new ChestItem(ChestItem.ITEM_TYPE.MEDAL, val, (int)(val * numBonus));
                    result.Add(item);
                    break;
                default:
                    break;
            }
        }

        return result;
    }

    private REWARD_TYPE GetRewardType(ExpeditionItem.EXPEDITION_TYPE pType)
    {
        // Range(0, 1000) yields 0..999, so each step of 100 is ten percent.
        int pecentKim = UnityEngine.Random.Range(0, 1000);
        REWARD_TYPE result = REWARD_TYPE.COIN;
        switch (pType)
        {
            // COMMON: 40% coin, 40% cash, 20% medal, never a card.
            case ExpeditionItem.EXPEDITION_TYPE.COMMON:
                if (pecentKim < 400)
                {
                    result = REWARD_TYPE.COIN;
                }
                else if (pecentKim < 800)
                {
                    result = REWARD_TYPE.CASH;
                }
                else
                {
                    result = REWARD_TYPE.MEDAL;
                }
                break;
            // RARE: 30% each of coin, cash and medal, and 10% card.
            case ExpeditionItem.EXPEDITION_TYPE.RARE:
                if (pecentKim < 300)
                {
                    result = REWARD_TYPE.COIN;
                }
                else if (pecentKim < 600)
                {
                    result = REWARD_TYPE.CASH;
                }
                else if (pecentKim < 900)
                {
                    result = REWARD_TYPE.MEDAL;
                }
                else
                {
                    result = REWARD_TYPE.CARD;
                }
                break;
            // EPIC: 25% for each of the four kinds.
            case ExpeditionItem.EXPEDITION_TYPE.EPIC:
                if (pecentKim < 250)
                {
                    result = REWARD_TYPE.COIN;
                }
                else if (pecentKim < 500)
                {
                    result = REWARD_TYPE.CASH;
                }
                else if (pecentKim < 750)
                {
                    result = REWARD_TYPE.MEDAL;
                }
                else
                {
                    result = REWARD_TYPE.CARD;
                }
                break;
        }
        return result;
    }

    public string ToJson()
    {
        // JsonUtility writes the public fields timeLoad, listType and type.
        string json = JsonUtility.ToJson(this);
        return json;
    }

    public static ExpeditionData FromJson(string data)
    {
        // The rolled kinds are restored from the JSON instead of being rolled again by the
        // one-argument constructor.
        ExpeditionData result = JsonUtility.FromJson<ExpeditionData>(data);
        return result;
    }
}
