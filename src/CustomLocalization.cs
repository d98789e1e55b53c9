using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// English table from Resources/localization.txt ("key=value" lines). A missing key comes back as
/// itself, so sentences passed as keys show as written.
/// </summary>
public static class CustomLocalization
{
    static Dictionary<string, string> table;

    public static string Get(string key)
    {
        if (table == null)
        {
            table = new Dictionary<string, string>();
            TextAsset asset = Resources.Load("localization") as TextAsset;
            if (asset != null)
            {
                foreach (string line in asset.text.Split('\n'))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
                    }
                }
            }
        }
        string value;
        return key != null && table.TryGetValue(key, out value) ? value : key;
    }
}
