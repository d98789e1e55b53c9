/*
 * NameList is the JSON shape of the "names" text resource. RandomName loads it once in its
 * constructor into male, female and last name lists. Generate joins a random first name, any
 * number of middle names or initials, and a last name with single spaces. RandomNames calls
 * Generate repeatedly and picks sex, initials and middle count at random for each name wherever
 * the caller gives none.
 */
using MarchingBytes;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
internal class NameList
{
    public string[] boys;

    public string[] girls;

    public string[] last;

    /// <summary>
    /// Empty arrays mean a key missing from the JSON leaves an empty list rather than null.
    /// </summary>
    public NameList()
    {
        boys = new string[0];
        girls = new string[0];
        last = new string[0];
    }
}
public class RandomName
{
    private List<string> Male = null;
    private List<string> Female = null;
    private List<string> Last = null;
    public RandomName()
    {
        NameList nameList = new NameList();
        TextAsset textAsset = Resources.Load("names") as TextAsset;
        nameList = JsonUtility.FromJson<NameList>(textAsset.text);
        Male = new List<string>(nameList.boys);
        Female = new List<string>(nameList.girls);
        Last = new List<string>(nameList.last);
    }
    public string Generate(Sex sex, int middle = 0, bool isInital = false)
    {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can be
        // picked; an empty list makes the index out of range.
        var firstName = sex == Sex.Male ? Male[UnityEngine.Random.Range(0, Male.Count)] : Female[UnityEngine.Random.Range(0, Female.Count)];
        var lastName = Last[UnityEngine.Random.Range(0, Last.Count)];
        List<string> middleName = new List<string>();
        for (int i = 0; i < middle; i++)
        {
            if (isInital)
            {
                string s = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                // Each initial is one capital letter plus a dot. For example, middle=2 with
                // initials gives a result like "Anna K. L. Smith".
                middleName.Add(s[UnityEngine.Random.Range(0, s.Length)] + ".");
            }
            else
            {
                middleName.Add(sex == Sex.Male ? Male[UnityEngine.Random.Range(0, Male.Count)] : Female[UnityEngine.Random.Range(0, Female.Count)]);
            }
        }
        var result = new StringBuilder();
        result.Append(firstName + " ");
        foreach (var name in middleName)
        {
            result.Append(name + " ");
        }
        result.Append(lastName);
        return result.ToString();
    }
    public List<string> RandomNames(int number, int maxMiddleNames, Sex? sex = null, bool? initials = null)
    {
        var names = new List<string>();
        for (int i = 0; i < number; i++)
        {
            if (sex != null && initials != null)
            {
                // The +1 is needed because the int upper bound is exclusive; maxMiddleNames=2
                // gives 0, 1 or 2 middle names.
                names.Add(Generate(sex.Value, UnityEngine.Random.Range(0, maxMiddleNames + 1), initials.Value));
            }
            else if (sex != null)
            {
                var initials1 = !(UnityEngine.Random.Range(0, 2) == 0);
                names.Add(Generate(sex.Value, UnityEngine.Random.Range(0, maxMiddleNames + 1), initials1));
            }
            else if (initials != null)
            {
                // Range(0, 2) gives 0 or 1, which is cast directly to Sex.
                var sex1 = (Sex)UnityEngine.Random.Range(0, 2);
                names.Add(Generate(sex1, UnityEngine.Random.Range(0, maxMiddleNames + 1), initials.Value));
            }
            else
            {
                var sex1 = (Sex)UnityEngine.Random.Range(0, 2);
                var initials1 = !(UnityEngine.Random.Range(0, 2) == 0);
                names.Add(Generate(sex1, UnityEngine.Random.Range(0, maxMiddleNames + 1), initials1));
            }
        }
        return names;
    }
}
