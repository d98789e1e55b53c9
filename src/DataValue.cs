using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The guardian roster, saved as one JSON pref. Sort is ascending (the lists show it reversed, so
/// the best comes first).
/// </summary>
[Serializable]
public class DataValue
{
    public enum SORT_TYPE { LEVEL = 0, STAR, RARE, HP, CONTROL, MAX }

    public List<ManagerData> listManager = new List<ManagerData>();

    public void Sort(SORT_TYPE type)
    {
        Func<ManagerData, double> key;
        switch (type)
        {
            case SORT_TYPE.STAR: key = m => m.manage * 1000 + m.level; break;
            case SORT_TYPE.RARE: key = m => (int)m.type * 100000 + m.manage * 1000 + m.level; break;
            case SORT_TYPE.HP: key = m => m.GetHealth(); break;
            case SORT_TYPE.CONTROL: key = m => m.GetControl(); break;
            default: key = m => m.level * 10 + m.manage; break;
        }
        List<ManagerData> sorted = listManager.OrderBy(key).ToList();
        listManager.Clear();
        listManager.AddRange(sorted);
    }
}
