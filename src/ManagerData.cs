/*
 * Holds one guardian's save record: rarity, star tier, base stats, up to two abilities, appearance
 * indices, level and experience, and room or expedition placement. Three constructors fill it: one
 * rolls a card setting and random abilities from rarity and star, one copies a fixed preset chosen
 * by substring, and one uses a supplied or generated card setting. Health, control and the
 * experience cap are computed on demand from level, base stats and star through int extension
 * methods. LevelUp and the gain methods advance level and exp, and SetInExpedition frees the room
 * before marking the record away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class ManagerData
{
    /// <summary>
    /// Rarity tiers. JsonUtility stores enums as their integer values, so these numbers are what
    /// saved records hold.
    /// </summary>
    public enum TYPE
    {
        COMMON = 0,
        RARE = 80,
        EPIC = 99,
        MAX,
    }

    /// <summary>
    /// Ability kinds for either of the two slots. NONE marks an empty slot, and GetAbilityDes maps
    /// each listed kind to a localization key of the same name.
    /// </summary>
    public enum TYPE_ABILITY
    {
        NONE = 0,
        INCOME_BOOST,               // 增加 掛機金幣
        DAMGETAP_BOOST,             // 增加 攻撃力, 連按金幣
        AUTO_COLLECT_GITF,          // 自動收取 禮物
        RATE_HAPPYMODE,             // 加速 開心計量表
        DECREASE_DAMAGE,            // 減少 受到傷害
        DAMAGE_BOOST,               // 增加 攻撃力, 怪物討伐獎勵
        AUTO_HAPPYMODE,             // 自動 開關 開心版 按下按鈕
        AUTO_GIFT,
        MAX,
    }
    public TYPE type;
    public string name;
    /// <summary>
    /// Cached result of GetHealth, overwritten on each call.
    /// </summary>
    public int hp;
    /// <summary>
    /// Cached result of GetControl, overwritten on each call.
    /// </summary>
    public int control;
    public int healthBase;        // 角色基礎體力
    public int controlBase;       // 角色基礎控制力

    /// <summary>
    /// Rolled abilities are stored as fractions: the constructors divide by 100, and GetAbilityDes
    /// multiplies by 100 for display.
    /// </summary>
    public float abilityRate;
    public float abilityRate1;
    public TYPE_ABILITY abilityType;
    public TYPE_ABILITY abilityType1;

    /// <summary>
    /// Filled from the card setting's star and passed as the star tier to every stat and experience
    /// formula.
    /// </summary>
    public int manage;            // 管理者等級
    public int level;
    /// <summary>
    /// -1 means no previous room. SetInExpedition records the room the guardian left here.
    /// </summary>
    public int lastRoomIndex = -1;
    public float exp;
    /// <summary>
    /// Experience needed for the next level, recomputed whenever the level changes. The offline and
    /// value gains cap exp at this.
    /// </summary>
    public float expMax;
    /// <summary>
    /// -1 means unassigned. CurrentMine maps non-negative values to a mine.
    /// </summary>
    public int roomIndex;
    public int hair;
    public int eyes;
    public int nose;
    public int body;
    public int hip;
    /// <summary>
    /// 1 while on expedition and 0 otherwise, as set by SetInExpedition and SetOutExpedition.
    /// </summary>
    public int expeditionIndex;

    /// <summary>
    /// Builds a random guardian at a requested star count. The card setting supplies the base stats
    /// and star, and the rarity then decides how many ability slots are rolled and how wide the
    /// hair range is.
    /// </summary>
    public ManagerData(TYPE pType, int star)
    {
        type = pType;
        name = GameData.GetInstance().randomName.Generate(Sex.Male);
        level = 1;
        exp = 0;
        roomIndex = -1;
        lastRoomIndex = -1;
        expeditionIndex = 0;
        // The star returned by the setting, not the argument, is what manage stores.
        CardSetting cardSetting = CardSetting.GenerateData(pType, star);
        healthBase = cardSetting.healthBase;
        controlBase = cardSetting.controlBase;
        manage = cardSetting.star;

        KeyValuePair<TYPE_ABILITY, float> ability = new KeyValuePair<TYPE_ABILITY, float>();
        KeyValuePair<TYPE_ABILITY, float> ability1 = new KeyValuePair<TYPE_ABILITY, float>();

        // Rarity and star are paired so the AbilityGuardianRandom extension can use them as its
        // receiver.
        KeyValuePair<TYPE, int> values = new KeyValuePair<TYPE, int>(type, manage);

        // The second slot is cleared first, so COMMON and RARE records end with NONE and 0 in it.
        abilityRate1 = 0;
        abilityType1 = TYPE_ABILITY.NONE;

        // A rarity with no case, such as MAX, leaves the first slot at its default NONE and 0 and
        // leaves hair at 0.
        switch (type)
        {
            case TYPE.COMMON:
                abilityType = TYPE_ABILITY.NONE;
                abilityRate = 0;
                // Int Random.Range excludes the upper bound, so common hair is 0 to 27 and the
                // other tiers draw 0 to 46.
                hair = Random.Range(0, 28);
                break;
            case TYPE.RARE:
                values.AbilityGuardianRandom(out ability);
                abilityType = ability.Key;
                // The rolled value is a percent; for example, 15 becomes 0.15.
                abilityRate = ability.Value / 100.0f;
                hair = Random.Range(0, 47);
                break;
            case TYPE.EPIC:
                values.AbilityGuardianRandom(out ability, out ability1);
                abilityType = ability.Key;
                abilityRate = ability.Value / 100.0f;
                abilityType1 = ability1.Key;
                abilityRate1 = ability1.Value / 100.0f;
                hair = Random.Range(0, 47);
                break;
        }

        // Upper bounds are exclusive: eyes and nose are 0 to 2, body is 2 to 10 and hip is 2 to 6.
        eyes = Random.Range(0, 3);
        nose = Random.Range(0, 3);
        body = Random.Range(2, 11);
        hip = Random.Range(2, 7);

        // Must follow the assignments to level and manage, because the formula reads both.
        expMax = GetExpNextLevel();
    }

    /// <summary>
    /// Builds a fixed special guardian by testing substrings in order, so the first match wins.
    /// Appearance fields stay at 0. A string that matches nothing leaves rarity COMMON, no name and
    /// zero bases, which GetHealth and GetControl then regenerate.
    /// </summary>
    public ManagerData(string specialGuardian)
    {
        level = 1;
        exp = 0;
        roomIndex = -1;
        lastRoomIndex = -1;
        expeditionIndex = 0;

        // Contains here is an ordinal, case-sensitive test.
        if (specialGuardian.Contains("Captain"))
        {
            type = TYPE.EPIC;
            name = specialGuardian;
            healthBase = 25;
            controlBase = 15;
            manage = 4;
            // Preset rates are assigned directly, without the division by 100 that the random
            // constructors apply.
            abilityRate = 2.5f;
            abilityType = TYPE_ABILITY.DAMAGE_BOOST;
            abilityRate1 = 1f;
            abilityType1 = TYPE_ABILITY.AUTO_COLLECT_GITF;
        }
        else if (specialGuardian.Contains("Thunder"))
        {
            type = TYPE.EPIC;
            name = specialGuardian;
            healthBase = 25;
            controlBase = 20;
            manage = 5;
            abilityRate = 4f;
            abilityType = TYPE_ABILITY.DAMAGE_BOOST;
            abilityRate1 = 3f;
            abilityType1 = TYPE_ABILITY.INCOME_BOOST;
        }
        else if (specialGuardian.Contains("Santa"))
        {
            type = TYPE.EPIC;
            name = specialGuardian;
            healthBase = 30;
            controlBase = 10;
            manage = 5;
            abilityRate = 4f;
            abilityType = TYPE_ABILITY.AUTO_HAPPYMODE;
            abilityRate1 = 3f;
            abilityType1 = TYPE_ABILITY.AUTO_GIFT;
        }
        else if (specialGuardian.Contains("girl1"))
        {
            type = TYPE.EPIC;
            // This branch and the next two store a fixed name in place of the argument.
            name = "Jennifer";
            healthBase = 30;
            controlBase = 10;
            manage = 5;
            abilityRate = 4f;
            abilityType = TYPE_ABILITY.INCOME_BOOST;
            abilityRate1 = 3f;
            abilityType1 = TYPE_ABILITY.AUTO_HAPPYMODE;
        }
        else if (specialGuardian.Contains("girl2"))
        {
            type = TYPE.EPIC;
            name = "Scarlett";
            healthBase = 30;
            controlBase = 10;
            manage = 5;
            abilityRate = 4f;
            abilityType = TYPE_ABILITY.DAMAGE_BOOST;
            abilityRate1 = 3f;
            abilityType1 = TYPE_ABILITY.DAMGETAP_BOOST;
        }
        else if (specialGuardian.Contains("girl3"))
        {
            type = TYPE.EPIC;
            name = "Valentine";
            healthBase = 30;
            controlBase = 10;
            manage = 5;
            abilityRate = 4f;
            abilityType = TYPE_ABILITY.DAMGETAP_BOOST;
            abilityRate1 = 3f;
            abilityType1 = TYPE_ABILITY.INCOME_BOOST;
        }

        expMax = GetExpNextLevel();
    }


    /// <summary>
    /// Same random build as the first constructor, but the star comes from the setting. A supplied
    /// setting is used as it is, and null lets GenerateData pick one from rarity alone.
    /// </summary>
    public ManagerData(TYPE pType, CardSetting cardSetting = null)
    {
        type = pType;
        name = GameData.GetInstance().randomName.Generate(Sex.Male);
        level = 1;
        exp = 0;
        roomIndex = -1;
        lastRoomIndex = -1;
        expeditionIndex = 0;
        CardSetting setting;
        if(cardSetting == null)
        {
            setting = CardSetting.GenerateData(pType);
        }
        else
        {
            setting = cardSetting;
        }


        healthBase = setting.healthBase;
        controlBase = setting.controlBase;
        manage = setting.star;

        KeyValuePair<TYPE_ABILITY, float> ability = new KeyValuePair<TYPE_ABILITY, float>();
        KeyValuePair<TYPE_ABILITY, float> ability1 = new KeyValuePair<TYPE_ABILITY, float>();

        KeyValuePair<TYPE, int> values = new KeyValuePair<TYPE, int>(type, manage);

        abilityRate1 = 0;
        abilityType1 = TYPE_ABILITY.NONE;

        switch (type)
        {
            case TYPE.COMMON:
                abilityType = TYPE_ABILITY.NONE;
                abilityRate = 0;
                hair = Random.Range(0, 28);
                break;
            case TYPE.RARE:
                values.AbilityGuardianRandom(out ability);
                abilityType = ability.Key;
                abilityRate = ability.Value / 100.0f;
                hair = Random.Range(0, 47);
                break;
            case TYPE.EPIC:
                values.AbilityGuardianRandom(out ability, out ability1);
                abilityType = ability.Key;
                abilityRate = ability.Value / 100.0f;
                abilityType1 = ability1.Key;
                abilityRate1 = ability1.Value / 100.0f;
                hair = Random.Range(0, 47);
                break;
        }

        eyes = Random.Range(0, 3);
        nose = Random.Range(0, 3);
        body = Random.Range(2, 11);
        hip = Random.Range(2, 7);

        expMax = GetExpNextLevel();
    }

    /// <summary>
    /// 派出去更高級地下城了
    /// </summary>
    public void SetInExpedition()
    {
        // Only a guardian that holds a room has one to release.
        if (roomIndex >= 0)
        {
            lastRoomIndex = roomIndex;
            // Raised before roomIndex is cleared, so listeners receive the room that was left.
            GameManager.OnRemoveManager.Invoke(roomIndex);
            roomIndex = -1;
        }
        // Set even when no room was held.
        expeditionIndex = 1;
    }

    /// <summary>
    /// 在更高級地下城鎮守完回來了
    /// </summary>
    public void SetOutExpedition()
    {
        // Only the flag is cleared. roomIndex stays -1, and lastRoomIndex is not read here.
        expeditionIndex = 0;
    }

    /// <summary>
    /// Swaps hair indices 1 and 10, and 2 and 20.
    /// </summary>
    public int GetHair()
    {
        // Every other value, including 0, passes through unchanged. The mapping is its own
        // inverse, so applying it twice gives back the stored value.
        if (hair == 1)
        {
            return 10;
        }
        else if (hair == 2)
        {
            return 20;
        }
        else if (hair == 10)
        {
            return 1;
        }
        else if (hair == 20)
        {
            return 2;
        }
        else
        {
            return hair;
        }
    }

    /// <summary>
    /// Fetches the localized template for the ability and fills placeholder {0} with the rate as a
    /// percent; for example, 0.15 shows as 15.
    /// </summary>
    public string GetAbilityDes(TYPE_ABILITY pAbilityType, float value)
    {
        string des = string.Empty;
        switch (pAbilityType)
        {
            case TYPE_ABILITY.INCOME_BOOST:
                des = CustomLocalization.Get("ability_INCOME_BOOST");
                break;
            case TYPE_ABILITY.DAMGETAP_BOOST:
                des = CustomLocalization.Get("ability_DAMGETAP_BOOST");
                break;
            case TYPE_ABILITY.AUTO_COLLECT_GITF:
                des = CustomLocalization.Get("ability_AUTO_COLLECT_GITF");
                break;
            case TYPE_ABILITY.RATE_HAPPYMODE:
                des = CustomLocalization.Get("ability_RATE_HAPPYMODE");
                break;
            case TYPE_ABILITY.DECREASE_DAMAGE:
                des = CustomLocalization.Get("ability_DECREASE_DAMAGE");
                break;
            case TYPE_ABILITY.AUTO_HAPPYMODE:
                des = CustomLocalization.Get("ability_AUTO_HAPPYMODE");
                break;
            case TYPE_ABILITY.DAMAGE_BOOST:
                des = CustomLocalization.Get("ability_DAMAGE_BOOST");
                break;
            case TYPE_ABILITY.AUTO_GIFT:
                des = CustomLocalization.Get("ability_AUTO_GIFT");
                break;
            default:
                des = CustomLocalization.Get("ability_NONE");
                break;
        }

        return String.Format(des, value * 100.0f);
    }

    public int GetControl()
    {
        // A zero base marks a record without base stats. Both bases are regenerated from rarity
        // and star and written back, so later calls skip this step.
        if (controlBase == 0)
        {
            CardSetting cardSetting = CardSetting.GenerateData(type, manage);
            controlBase = cardSetting.controlBase;
            healthBase = cardSetting.healthBase;
        }

        // The extension computes control from level, base and star. The cast truncates, so 12.9
        // becomes 12.
        float v = level.GuardianControlValue(controlBase, manage);
        control = (int)v;
        return control;
    }

    public int GetMaxLevel()
    {
        // Cap that GainExp checks before reporting that a level-up is available.
        return 50;
    }

    public int GetHealth()
    {
        if (healthBase == 0)
        {
            CardSetting cardSetting = CardSetting.GenerateData(type, manage);
            controlBase = cardSetting.controlBase;
            healthBase = cardSetting.healthBase;
        }
        float v = level.GuardianHpValue(healthBase, manage);
        hp = (int)(v);
        return hp;
    }

    public int GetExpNextLevel()
    {
        // Uses the current level, so LevelUp calls it only after incrementing.
        return level.GuardianNexLevelExpTier(manage);
    }

    public Vector2 LevelUp()
    {
        // Stats are read before the level changes, so the returned vector holds the gain: x is
        // health and y is control.
        var health = GetHealth();
        var control = GetControl();
        level += 1;
        exp = 0;
        expMax = GetExpNextLevel();
        // Saved after level, exp and expMax are updated, so the stored record reflects the new
        // level.
        GameData.GetInstance().SaveManager();
        Firebase.Analytics.Parameter[] p1 = new Firebase.Analytics.Parameter[]{
                                new Firebase.Analytics.Parameter("type",type.ToString()),
                                new Firebase.Analytics.Parameter("level",level),
                                new Firebase.Analytics.Parameter("star",manage),
                                new Firebase.Analytics.Parameter("assign",roomIndex),
                                new Firebase.Analytics.Parameter("action_type","level_up"),
                                new Firebase.Analytics.Parameter("skill01",abilityType.ToString()),
                                new Firebase.Analytics.Parameter("skill02",abilityType1.ToString()),
        };
        Constant.LogFirebaseEvent("guardian", p1);
        ObdetecControl.LogEvent("Tap levelup to upgrade", "540002");
        return new Vector2(GetHealth() - health, GetControl() - control);
    }
    /// <summary>
    /// Per-frame gain. Below the cap it adds exp and returns false. Once exp reaches expMax it adds
    /// nothing and returns true only while level is under 50, which tells the caller a level-up is
    /// due.
    /// </summary>
    public bool GainExp(int roomStar)
    {
        if (exp >= expMax)
        {
            return level < GetMaxLevel();
        }
        // roomStar indexes EXP_GAIN directly and must be within its bounds. No clamp is applied
        // here; for example, at rate 2 a 0.5 s frame adds 1, even past expMax.
        exp = exp + Time.deltaTime * CardSetting.EXP_GAIN[roomStar];
        return false;
    }

    /// <summary>
    /// Offline gain applies only to guardians in a room and still below the cap. The rate is
    /// indexed by the guardian's own star and the sum is clamped: exp 10, expMax 50, rate 2 and 30
    /// seconds give 70, which is cut to 50.
    /// </summary>
    public void GainExpOffline(int second)
    {
        if (exp < expMax)
        {
            if (roomIndex >= 0)
            {
                exp = Mathf.Min(expMax, second * CardSetting.EXP_GAIN[manage] + exp);
            }
        }
    }

    public void GainExpValue(int value)
    {
        // Clamped to expMax. A negative value lowers exp.
        exp = Mathf.Min(exp + value, expMax);
    }

    public string ToJson()
    {
        // JsonUtility writes the public fields of this serializable class, including the cached hp
        // and control.
        return JsonUtility.ToJson(this);
    }

    public static ManagerData FromJson(string data)
    {
        return JsonUtility.FromJson<ManagerData>(data);
    }

    public int CurrentMine()
    {
        // Fixed bands: rooms 0 to 15 give 0, 16 to 31 give 1, 32 to 48 give 2, and 49 or more give
        // 3. For example, room 20 is mine 1, and the third band spans 17 rooms.
        if (roomIndex < 0)
        {
            return -1;
        }
        else if (roomIndex < 16)
        {
            return 0;
        }
        else if (roomIndex < 32)
        {
            return 1;
        }
        else if (roomIndex < 49)
        {
            return 2;
        }
        return 3;
    }
}
