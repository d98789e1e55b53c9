/// <summary>
/// Balances, kept in prefs: coin (Vang, "total_coin"), cash (Tien, "total_cash"), medals
/// (HuyChuong, "total_medal") and the medals ever earned ("all_medal", the leaderboard score).
/// GameManager shows them on the HUD each frame.
/// </summary>
public class VangManager
{
    static VangManager instance;
    double vang, huyChuong, allHuyChuong;
    int tien;

    public static VangManager GetInstance()
    {
        if (instance == null)
        {
            instance = new VangManager();
            instance.Load();
        }
        return instance;
    }

    /// <summary>Reads the balances again (after the prefs file changed).</summary>
    public void Load()
    {
        vang = Constant.GetDoublePref("total_coin", 50);
        tien = Constant.GetIntPref("total_cash", 0);
        huyChuong = Constant.GetDoublePref("total_medal", 0);
        allHuyChuong = Constant.GetDoublePref("all_medal", huyChuong);
    }

    public double TotalVang
    {
        get { return vang; }
        set
        {
            vang = System.Math.Max(0, value);
            Constant.SetDoublePref("total_coin", vang);
        }
    }

    public void AddVang(double value)
    {
        TotalVang = vang + value;
    }

    public int TotalTien
    {
        get { return tien; }
        set
        {
            tien = System.Math.Max(0, value);
            Constant.SetIntPref("total_cash", tien);
        }
    }

    /// <summary>Setting a higher value also adds the gain to AllHuyChuong.</summary>
    public double TotalHuyChuong
    {
        get { return huyChuong; }
        set
        {
            if (value > huyChuong)
            {
                allHuyChuong += value - huyChuong;
                Constant.SetDoublePref("all_medal", allHuyChuong);
            }
            huyChuong = System.Math.Max(0, value);
            Constant.SetDoublePref("total_medal", huyChuong);
        }
    }

    public double AllHuyChuong
    {
        get { return allHuyChuong; }
    }
}
