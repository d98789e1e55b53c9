using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Guardian balance rolls and remote-config lookups. Ability values are on a ×100 scale
/// (250 = rate 2.5).
/// </summary>
public static class DALVEREX_BaseGameDataMethodExtension
{
    public static ForceAdsConfig GetConfigForceAds()
    {
        return RemoteConfigController.GetInstance().forceAds;
    }

    /// <summary>Daily ad cap of a placement from remote config; 4 when it has none.</summary>
    public static int GetLimitedAdsUse(this DALVEREX_BaseGameData.TypeADSPosition position)
    {
        List<DALVEREX_AdsLimited> list = RemoteConfigController.GetInstance().adsLimited.list_adsLimited;
        if (list != null)
        {
            foreach (DALVEREX_AdsLimited item in list)
            {
                if (item.adsPosition == position)
                {
                    return item.limitedAds;
                }
            }
        }
        return 4;
    }

    /// <summary>Rarity and star of a recruit; EPIC and RARE odds grow with the day.</summary>
    public static KeyValuePair<ManagerData.TYPE, int> GuardianApplyRandomGuardian(int maxDay)
    {
        int roll = Random.Range(0, 100);
        int epic = Mathf.Min(3 + maxDay / 2, 15);
        int rare = Mathf.Min(20 + maxDay * 2, 45);
        ManagerData.TYPE type = roll < epic ? ManagerData.TYPE.EPIC
            : roll < epic + rare ? ManagerData.TYPE.RARE : ManagerData.TYPE.COMMON;
        return new KeyValuePair<ManagerData.TYPE, int>(type, CardSetting.GenerateData(type).star);
    }

    /// <summary>Production percent gained from upgradeTime to nextLevel.</summary>
    public static double GetPercentageBonusUpgrade(int roomIndex, int upgradeTime, int nextLevel)
    {
        double now = DALVEREX_FormulaSystem.RoomIncome(roomIndex, upgradeTime);
        return now <= 0 ? 100 : (DALVEREX_FormulaSystem.RoomIncome(roomIndex, nextLevel) / now - 1) * 100;
    }

    public static void AbilityGuardianRandom(this KeyValuePair<ManagerData.TYPE, int> typeStar,
        out KeyValuePair<ManagerData.TYPE_ABILITY, float> a)
    {
        a = new KeyValuePair<ManagerData.TYPE_ABILITY, float>(RandomAbility(ManagerData.TYPE_ABILITY.NONE),
            50 * typeStar.Value + Random.Range(0, 51));
    }

    /// <summary>Two different abilities; the second is weaker.</summary>
    public static void AbilityGuardianRandom(this KeyValuePair<ManagerData.TYPE, int> typeStar,
        out KeyValuePair<ManagerData.TYPE_ABILITY, float> a, out KeyValuePair<ManagerData.TYPE_ABILITY, float> b)
    {
        typeStar.AbilityGuardianRandom(out a);
        b = new KeyValuePair<ManagerData.TYPE_ABILITY, float>(RandomAbility(a.Key), 20 * typeStar.Value + Random.Range(0, 31));
    }

    static ManagerData.TYPE_ABILITY RandomAbility(ManagerData.TYPE_ABILITY except)
    {
        ManagerData.TYPE_ABILITY ability;
        do
        {
            ability = (ManagerData.TYPE_ABILITY)Random.Range(1, (int)ManagerData.TYPE_ABILITY.MAX);
        } while (ability == except);
        return ability;
    }

    /// <summary>+1 per level above 1, +25% per star above 1: a point or more each level and star (bases are 4 or more).</summary>
    public static float GuardianControlValue(this int level, int controlBase, int star)
    {
        return (controlBase + level - 1) * (1 + 0.25f * (star - 1));
    }

    /// <summary>+10% of the base per level above 1, +20% per star above 1.</summary>
    public static float GuardianHpValue(this int level, int healthBase, int star)
    {
        return healthBase * (1 + 0.1f * (level - 1)) * (1 + 0.2f * (star - 1));
    }

    /// <summary>Experience for the next level: 30 × level × (1 + star / 4).</summary>
    public static int GuardianNexLevelExpTier(this int level, int star)
    {
        return (int)(30 * level * (1 + star / 4f));
    }
}
