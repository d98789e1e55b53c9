using UnityEngine;

/// <summary>
/// A guardian card's base stats. Stars by rarity: COMMON 1-2, RARE 2-4, EPIC 4-5.
/// </summary>
[System.Serializable]
public class CardSetting
{
    /// <summary>Experience per second, indexed by star 0..5.</summary>
    public static float[] EXP_GAIN = { 1f, 1.5f, 2f, 2.5f, 3f, 4f };

    public int healthBase;
    public int controlBase;
    public int star;

    /// <summary>star 0 or less rolls a star within the rarity's range; a given star is clamped to it.</summary>
    public static CardSetting GenerateData(ManagerData.TYPE type, int star = 0)
    {
        int min = 1, max = 2, hp = 10, control = 3;
        if (type == ManagerData.TYPE.RARE)
        {
            min = 2;
            max = 4;
            hp = 15;
            control = 6;
        }
        else if (type == ManagerData.TYPE.EPIC)
        {
            min = 4;
            max = 5;
            hp = 22;
            control = 10;
        }
        CardSetting setting = new CardSetting();
        setting.star = star <= 0 ? Random.Range(min, max + 1) : Mathf.Clamp(star, min, max);
        setting.healthBase = hp + Random.Range(0, 6) + setting.star;
        setting.controlBase = control + Random.Range(0, 6) + setting.star;
        return setting;
    }
}
