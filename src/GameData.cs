/*
 * Lazily built singleton that holds the guardian roster. The first GetInstance creates the name
 * generator and loads the roster from the "manager_data" JSON pref. Adding or removing a guardian
 * saves at once, and CanHireManager compares the roster size with PopupManager's slot cap.
 */
using UnityEngine;

/// <summary>
/// Game data singleton: the guardian roster (pref "manager_data") and the name generator.
/// </summary>
public class GameData
{
    static GameData instance;
    public DataValue listManagerData;
    public RandomName randomName;

    public static GameData GetInstance()
    {
        if (instance == null)
        {
            instance = new GameData();
            instance.randomName = new RandomName();
            instance.Load();
        }
        return instance;
    }

    /// <summary>Reads the roster again from prefs.</summary>
    public void Load()
    {
        string json = Constant.GetStringPref("manager_data", string.Empty);
        // An empty pref gives an empty roster instead of parsing.
        listManagerData = string.IsNullOrEmpty(json) ? new DataValue() : JsonUtility.FromJson<DataValue>(json);
        // Guarantees a non-null list, so callers can iterate and add without null checks.
        if (listManagerData.listManager == null)
        {
            listManagerData.listManager = new System.Collections.Generic.List<ManagerData>();
        }
    }

    public void SaveManager()
    {
        Constant.SetStringPref("manager_data", JsonUtility.ToJson(listManagerData));
    }

    public bool CanHireManager()
    {
        return listManagerData.listManager.Count < PopupManager.GetMaxManagerSlot();
    }

    public void AddaManager(ManagerData data)
    {
        listManagerData.listManager.Add(data);
        SaveManager();
    }

    public void RemoveaManager(ManagerData data)
    {
        // Removes by reference; a guardian that is not in the list still causes a save.
        listManagerData.listManager.Remove(data);
        SaveManager();
    }
}
