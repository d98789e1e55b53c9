/*
 * A medal-priced upgrade row. The level is read from prefs on every access and the price is
 * derived from it; Start fills the labels, and Upgrade charges medals, writes the next level and
 * runs Start again to refresh them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A reset skill (a map building) bought with medals: its level is pref "reset_skill"+index and
/// each level costs PRICE_GROW times the one before.
/// </summary>
public class ResetSkillItem : MonoBehaviour
{
    private static readonly string[] SKILL_NAMES = { "Motel", "Restaurant", "Hospital", "Gym", "Church", "Bank" };
    private const double BASE_PRICE = 10;
    private const double PRICE_GROW = 1.5;
    public int index;
    public GameObject button1;
    public Text textName;
    public Text textLevel;
    public Text textPrice;

    public static string GetSkillName(int index)
    {
        // Indices outside the name table fall back to a generic label, e.g. 7 gives "Building 7".
        return index >= 0 && index < SKILL_NAMES.Length ? SKILL_NAMES[index] : "Building " + index;
    }

    public int Level
    {
        get { return Constant.GetIntPref("reset_skill" + index, 0); }
    }

    public double Price
    {
        // Math.Round rounds halves to even: level 0 costs 10, level 1 costs 15, level 2 gives 22.5
        // and costs 22, and level 3 gives 33.75 and costs 34.
        get { return System.Math.Round(BASE_PRICE * System.Math.Pow(PRICE_GROW, Level)); }
    }

    void Start()
    {
        textName.text = GetSkillName(index);
        textLevel.text = "Lv." + Level;
        textPrice.text = Constant.ToDoubleString(Price);
    }

    public void Upgrade()
    {
        double price = Price;
        if (VangManager.GetInstance().TotalHuyChuong < price)
        {
            GameManager.instance.ShowMessage(CustomLocalization.Get("not_enough_money"));
            return;
        }
        VangManager.GetInstance().TotalHuyChuong -= price;
        Constant.SetIntPref("reset_skill" + index, Level + 1);
        Start();
    }
}
