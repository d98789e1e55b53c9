using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: loads SampleScene, runs frames and reads commands from standard input
/// (tap &lt;object&gt; &lt;method&gt; [arg], wait &lt;seconds&gt;, show [object], quit).
/// </summary>
public static class Program
{
    const float Step = 0.02f;

    public static void Main()
    {
        SceneBuilder.Register();
        SceneManager.LoadScene("SampleScene");
        Frames();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0 || p[0].StartsWith("#")) continue;
            Console.WriteLine("> " + string.Join(" ", p));
            if (p[0] == "quit") break;
            try
            {
                if (p[0] == "tap" && p.Length >= 3) Tap(p[1], p[2], p.Length > 3 ? string.Join(" ", p.Skip(3)) : null);
                else if (p[0] == "wait" && p.Length == 2) EngineLoop.Run(float.Parse(p[1], CultureInfo.InvariantCulture), Step);
                else if (p[0] == "show") Show(p.Length > 1 ? Find(p[1]) ?? throw new ArgumentException("no object named " + p[1]) : null);
                else Console.WriteLine("error: commands are tap <object> <method> [arg], wait <seconds>, show [object], quit");
                Frames();
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
        }
        EngineLoop.Pause(true);
    }

    /// <summary>A frame or two between commands, so opened views start and refresh.</summary>
    static void Frames()
    {
        EngineLoop.Frame(Step);
        EngineLoop.Frame(Step);
    }

    /// <summary>An object by name, active or not; "a/b" is a's child b, else a b below a. Of several, an active one first.</summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        List<GameObject> found = EngineLoop.Roots.SelectMany(r => Named(r, names[0])).ToList();
        for (int i = 1; i < names.Length; i++)
        {
            string name = names[i];
            found = found.SelectMany(go => Kids(go, true).Any(g => g.name == name) ? Kids(go, true).Where(g => g.name == name) : Below(go, name))
                .Distinct().ToList();
        }
        return found.FirstOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault();
    }

    /// <summary>The object and every object below it that bears that name, depth-first.</summary>
    static IEnumerable<GameObject> Named(GameObject go, string name)
    {
        return (go.name == name ? new[] { go } : Enumerable.Empty<GameObject>()).Concat(Kids(go, true).SelectMany(g => Named(g, name)));
    }

    /// <summary>The objects below go that bear that name, a level's children before their subtrees.</summary>
    static IEnumerable<GameObject> Below(GameObject go, string name)
    {
        List<GameObject> kids = Kids(go, true);
        return kids.Where(g => g.name == name).Concat(kids.SelectMany(g => Below(g, name)));
    }

    /// <summary>Calls the handler as a button's click would: the first component of that object that has the public method (no property accessor).</summary>
    public static void Tap(string target, string method, string arg)
    {
        GameObject go = Find(target);
        if (go == null)
        {
            Console.WriteLine("error: no object named " + target);
            return;
        }
        int given = arg == null ? 0 : 1;
        foreach (Component c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go))
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && !x.IsSpecialName && x.GetParameters().Length >= given
                        && x.GetParameters().Skip(given).All(q => q.IsOptional));
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Select((q, i) => i < given ? SceneBuilder.Parse(arg, q.ParameterType) : q.DefaultValue).ToArray();
                try
                {
                    m.Invoke(c, args);
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine("error: " + e.InnerException);
                }
                return;
            }
        }
        Console.WriteLine("error: " + target + " has no public method " + method + (arg == null ? "()" : "(arg)"));
    }

    /// <summary>Prints the active objects (all roots, or one object's subtree) with their texts and visual state.</summary>
    static void Show(GameObject only)
    {
        if (only != null) Show(only, 0);
        else foreach (GameObject root in EngineLoop.Roots.ToArray()) Show(root, 0);
    }

    static void Show(GameObject go, int depth)
    {
        if (!go.activeSelf) return;
        var children = Kids(go);
        var plain = children.Where(g => State(g) == "" && Kids(g).Count == 0).ToList();
        Console.WriteLine(new string(' ', depth * 2) + go.name + State(go) + (plain.Count > 0 ? " (" + string.Join(", ", plain.Select(g => g.name)) + ")" : ""));
        foreach (GameObject child in children.Except(plain)) Show(child, depth + 1);
    }

    static List<GameObject> Kids(GameObject go, bool hidden = false)
    {
        return Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject).Where(g => hidden || g.activeSelf).ToList();
    }

    /// <summary>What the stand-ins record of an object: texts, sprite, fill, animation.</summary>
    static string State(GameObject go)
    {
        var line = new StringBuilder();
        foreach (Component c in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go))
        {
            string text = c is Text t ? t.text : c is TMP_Text tmp ? tmp.text : null;
            if (!string.IsNullOrEmpty(text)) line.Append(" \"" + text.Replace("\n", "\\n") + "\"");
            if (c is Image img && img.sprite != null) line.Append(" [" + img.sprite.name + "]");
            if (c is Image bar && bar.fillAmount < 1) line.Append(" fill=" + bar.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            if (c is Animator anim && anim.CurrentState != null) line.Append(" <" + anim.CurrentState + ">");
            if (c is UnityEngine.Animation clip && clip.CurrentClip != null) line.Append(" <" + clip.CurrentClip + ">");
            if (c is SkeletonGraphic sk && sk.AnimationState.GetCurrent(0) != null) line.Append(" <" + sk.AnimationState.GetCurrent(0).Animation.Name + ">");
        }
        return line.ToString();
    }
}
