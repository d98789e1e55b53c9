/*
 * Builds scene objects from compact text specs: a slash path, then component type names,
 * field=value settings and the flags off and prefab. BuildSampleScene and BuildSceneMap assemble
 * the spec lists, and Build resets the shared static state, places every spec, then wires each
 * added component. Wiring fills null public fields from the Lengths, Links and ByPosition tables,
 * or by creating children, assets and singletons on demand. Register routes SceneManager.LoadScene
 * through EngineLoop so that Load destroys the old roots and builds the new scene later. Roots
 * stay inactive until Build's end, so scripts wake only once every reference is filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MarchingBytes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the game's scenes as Unity would load them from its scene files: objects, components,
/// the scripts' inspector references, array sizes and a few inspector values. The game's own
/// scripts do the rest once the objects wake up.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// The assembly of the game scripts: Wire only touches components from it, and TypeNamed and
    /// the popup scan search it first.
    /// </summary>
    static readonly Assembly Game = typeof(GameManager).Assembly;

    /// <summary>Array/List sizes by "Class.field"; one entry per use where they differ. Unlisted: 0.</summary>
    static readonly Dictionary<string, int[]> Lengths = new Dictionary<string, int[]>
    {
        { "GameManager.listMine", new[] { 4 } }, { "GameManager.listMineView", new[] { 4 } },
        { "GameManager.buttonGray", new[] { 8 } }, { "GameManager.iconSkill", new[] { 9 } },
        { "Mine.listRoom", new[] { 16, 16, 17, 16 } },
        { "ExpeditionView.listItems", new[] { 3 } }, { "ExpeditionDetail.listBt", new[] { 3 } },
        { "ExpeditionItem.listBg", new[] { 3 } }, { "ExpeditionItem.listBgColor", new[] { 3 } },
        { "ExpeditionProcessing.listBg", new[] { 3 } }, { "ExpeditionProcessing.listBgColor", new[] { 3 } },
        { "ExpeditionReward.listSpr", new[] { 4 } }, { "PopupBoost.activeItem", new[] { 4 } },
        { "PopupChestInfo.dataAsset", new[] { 3 } }, { "PopupChestInfo.cardImg", new[] { 4 } },
        { "PopupDailyReward.listDayItem", new[] { 14 } },
        { "PopupLose.textDays", new[] { 5 } }, { "PopupLose.checks", new[] { 5 } },
        { "PopupOpenChest.dataAssets", new[] { 5 } }, { "PopupOpenChest.rareLitySpr", new[] { 3 } },
        { "PopupShop.tabs", new[] { 3 } },
    };

    /// <summary>Inspector values set by the element's place in its array.</summary>
    static readonly Dictionary<string, Func<int, object>> ByPosition = new Dictionary<string, Func<int, object>>
    {
        { "DayItem.dayIndex", i => i + 1 }, { "ExpeditionItem.index", i => i },
    };

    /// <summary>Fields that point at objects the scene holds elsewhere ("name/child" paths; one per array element).</summary>
    static readonly Dictionary<string, string> Links = new Dictionary<string, string>
    {
        { "GameManager.listButtonView", "TabMANAGER TabCHEST TabMINE TabRESET TabMAP" },
        { "GameManager.currentView", "listMineView0" },
        { "TutorialView.btReset", "TabRESET" }, { "PopupLose.btShop", "TabCHEST" },
        { "TutorialView.btRecuitment", "ButtonCandidate" },
        { "TutorialView.motelBuilding", "Building0/model" }, { "TutorialView.btUpgradeMotel", "Building0/upgradeItem" },
    };

    /// <summary>Views the game opens itself (besides every Popup*): they start inactive.</summary>
    const string Hidden = " ExpeditionView ExpeditionDetail ExpeditionProcessing ResetView Testad RateTest ";

    /// <summary>Pool name, then its prefabs as name[:Component,Component].</summary>
    static readonly string[] Pools =
    {
        "UI ExpeditionReward:ExpeditionReward ManagerPrefab:ButtonManager ManagerExpedition:BtManagerExpedition ScoreItem:ScoreItem"
            + " CoinEffectCollect:CoinEffectCollect CashEffectCollect:TienEffectCollect handmap Candidate:Candidate TextDamage:TextDamage TextDamage1:TextDamage1",
        "GamePool SmokeRun EffectWork1 EffectWork2 EffectWorkCoin1 EffectWorkCoin2 Manager1:ManagerExpedition ModelCaptain:MeshRenderer"
            + " ModelThunder:MeshRenderer ModelSanta:MeshRenderer ModelGirl1:MeshRenderer ModelGirl2:MeshRenderer ModelGirl3:MeshRenderer"
            + " ModelCommon:SpineAttackmentChange,MeshRenderer ModelNormal:SpineAttackmentChange,MeshRenderer DogModel:MeshRenderer"
            + " GunModel1:MeshRenderer GunModel2:MeshRenderer GunModel3:MeshRenderer",
        "Mine Enemy:Enemy",
    };

    /// <summary>
    /// Root objects of the current build, in creation order; built[0] is what Build returns.
    /// </summary>
    static List<GameObject> built;
    /// <summary>
    /// Every object named on a spec path; FindPlaced matches only these, so children that Make
    /// creates on demand are never found again by name.
    /// </summary>
    static HashSet<GameObject> placed;
    /// <summary>
    /// singles holds the components declared on root objects, which Make offers as the one instance
    /// of their type; toWire holds every component named in a spec, in order.
    /// </summary>
    static List<Component> singles, toWire;
    /// <summary>
    /// Lookups per Lengths key in this build, which pick the next size: four Mine components get
    /// listRoom sizes 16, 16, 17, 16, and a fifth would get 16 again.
    /// </summary>
    static Dictionary<string, int> uses;
    /// <summary>
    /// Filled lazily on first use and kept across builds, unlike the other static state.
    /// </summary>
    static Dictionary<string, Type> types;

    /// <summary>Makes SceneManager.LoadScene swap scenes at the end of the frame, as Unity does.</summary>
    public static void Register()
    {
        // The loader only schedules Load through EngineLoop.After, so the caller's code finishes
        // before the old roots are destroyed.
        SceneManager.Loader = name => EngineLoop.After(0, true, () => Load(name));
    }

    /// <summary>Destroys every root of the current scene and builds the named one.</summary>
    public static GameObject Load(string name)
    {
        // ToArray snapshots the roots, so destroying them cannot disturb the enumeration.
        foreach (GameObject root in EngineLoop.Roots.ToArray()) Object.Destroy(root);
        if (name == "SampleScene") return BuildSampleScene();
        if (name == "SceneMap") return BuildSceneMap();
        // Only these two scene names are known; any other name throws.
        throw new ArgumentException("No scene named " + name);
    }

    /// <summary>The main scene; returns the GameManager object.</summary>
    public static GameObject BuildSampleScene()
    {
        // This spec comes first, so GameManager becomes built[0] and is the object returned.
        var s = new List<string> { "GameManager GameManager" };
        for (int i = 0; i < 4; i++) s.Add("GameManager/listMineView" + i + "/listMine" + i);
        for (int i = 0; i < 4; i++) s.Add("GameManager/listMineView" + i + " ScrollRect");
        // For every room of each of the four mines, both miner kinds get an object with their
        // script and a model/anim child with Animator and EventSpawner. For example, mine 0 room 2
        // yields ".../listMine0/listRoom2/roomModel/worker MinerWorker".
        for (int i = 0; i < 4; i++)
            for (int r = 0; r < Constant.GetRoomCount(i); r++)
                foreach (string miner in new[] { "worker MinerWorker", "exploder MinerExploder" })
                {
                    string room = "GameManager/listMineView" + i + "/listMine" + i + "/listRoom" + r + "/roomModel/";
                    s.Add(room + miner);
                    // Split(' ')[0] keeps only the object name, such as "worker", without its
                    // component.
                    s.Add(room + miner.Split(' ')[0] + "/model/anim Animator EventSpawner");
                }
        s.AddRange(new[] { "BoostManager BoostManager", "AdBoostController AdBoostController", "ObdetecControl ObdetecControl",
            "TutorialView TutorialView Image", "TutorialView/guide SkeletonGraphic", "ExpeditionView ExpeditionView", "ResetView ResetView" });
        // These children are named as Wire names array elements (field name plus index), so Make
        // finds them through FindPlaced instead of creating new ones.
        foreach (string part in "prepareView/listItems0 prepareView/listItems1 prepareView/listItems2 prepareView/textTime resetView/textTime1 resetView/textPriceRefresh resetView/bgRefresh resetView/bgRefresh1".Split(' '))
            s.Add("ExpeditionView/" + part);
        // Every MonoBehaviour type in the game whose name starts with Popup becomes a root of the
        // same name carrying that script, sorted by name for a fixed order.
        s.AddRange(Game.GetTypes().Where(t => t.Name.StartsWith("Popup") && typeof(MonoBehaviour).IsAssignableFrom(t)).OrderBy(t => t.Name).Select(t => t.Name + " " + t.Name));
        s.AddRange(new[] { "PopupTrial/starterView ShopItem type=START_PACK", "PopupTrial/dogView ShopItem type=DOG_PACK",
            "PopupTrial/gunView ShopItem type=AUTO_PACK", "PopupChestInfo/buttonBuy Image sprite=button_buy",
            "PopupChestInfo/buttonBuy/buttonBuy1 Image sprite=button_buy1", "PopupChestInfo/buttonBuy/textPrice", "PopupOpenChest/rewardView off",
            "PopupOpenChest/itemSock off", "PopupDailyReward/rewardView off", "PopupDailyReward/rewardView/btCollect",
            "PopupDailyReward/rewardView/btClose", "PopupDailyReward/rewardView/textCountDown", "PopupChoseManager/ability1/skill1",
            "PopupChoseManager/ability2/skill2", "Testad Testad", "RateTest RateTest" });
        // Fourteen placed children, matching the size listed for PopupDailyReward.listDayItem, so
        // wiring reuses them through FindPlaced.
        for (int i = 0; i < 14; i++) s.Add("PopupDailyReward/rewardView/listDayItem" + i);
        foreach (string part in "hole hole1 iconFreeGun hand1 hand2 handmap".Split(' ')) s.Add("TutorialView/" + part + " off");
        // One ShopItem per ItemType value, with its type set from the value's name through Parse.
        foreach (ShopItem.ItemType item in Enum.GetValues(typeof(ShopItem.ItemType))) s.Add("PopupShop/tabs0/" + item + " ShopItem type=" + item);
        s.AddRange(MapAndTabs());
        s.Add("BottomBar/ButtonCandidate ButtonCandidate");
        s.Add("BottomBar/ButtonExpedition ExpeditionNoti");
        s.AddRange(new[] { "MainCamera Camera CameraResize", "GameManager/topBar TopPosition", "ResetView/textTitle Text UICustomLocalizeValue key=total_medal",
            "GameManager/listMineView0/listMine0/listRoom0/roomModel/guardian ManagerActive" });
        for (int i = 0; i < 3; i++) s.Add("BottomBar/ButtonCandidate/listRecuirt/icon" + i);
        foreach (string pool in Pools)
        {
            // The first word names the pool root and the remaining words are its prefabs.
            string[] p = pool.Split(' ');
            // The pool's EasyObjectPool is added before its prefabs, because a prefab spec
            // registers itself in its parent's pool.
            s.Add(p[0] + " EasyObjectPool");
            // "ModelCommon:SpineAttackmentChange,MeshRenderer" becomes "GamePool/ModelCommon
            // SpineAttackmentChange MeshRenderer off prefab": an inactive child with both
            // components, listed in the pool's poolInfo.
            s.AddRange(p.Skip(1).Select(prefab => p[0] + "/" + prefab.Replace(':', ' ').Replace(',', ' ') + " off prefab"));
        }
        s.Add("UI/ManagerExpedition/workingView/textWorking");
        return Build(s);
    }

    /// <summary>The map scene (MapScene, the map view with its buildings, the tabs); returns the MapScene object.</summary>
    public static GameObject BuildSceneMap()
    {
        // TypeNamed resolves "Cat_Wars.MapScene" by its full name, and this first spec makes the
        // MapScene object the one returned.
        return Build(new[] { "MapScene Cat_Wars.MapScene" }.Concat(MapAndTabs()));
    }

    /// <summary>
    /// Shared by both scenes, so each has the same map buildings and bottom tabs.
    /// </summary>
    static IEnumerable<string> MapAndTabs()
    {
        yield return "MapView MapView";
        for (int i = 0; i < 6; i++)
        {
            yield return "MapView/Building" + i + " Building";
            yield return "MapView/Building" + i + "/model";
            yield return "MapView/Building" + i + "/select off";
            // Each upgradeItem carries its building's position as its index and starts inactive.
            yield return "MapView/Building" + i + "/upgradeItem ResetSkillItem index=" + i + " off";
        }
        yield return "MapView/cloud Animator Cloud";
        // One tab per TAB value, named "Tab" plus the value; these are the names that Links
        // entries such as "TabRESET" resolve.
        foreach (BottomButton.TAB tab in Enum.GetValues(typeof(BottomButton.TAB))) yield return "BottomBar/Tab" + tab + " BottomButton buttonType=" + tab;
    }

    /// <summary>Places every spec ("path [Component...] [field=value...] [off] [prefab]"), wires the scripts, then wakes the roots in order.</summary>
    static GameObject Build(IEnumerable<string> specs)
    {
        // The per-build state is reset here, while the types cache is kept.
        built = new List<GameObject>();
        placed = new HashSet<GameObject>();
        singles = new List<Component>();
        toWire = new List<Component>();
        uses = new Dictionary<string, int>();
        // Every spec is placed before any wiring, so Links and FindPlaced can see the whole scene.
        foreach (string spec in specs) Place(spec);
        foreach (Component c in toWire) Wire(c);
        // Roots start inactive; popups stay so unless a waking script opens one.
        foreach (GameObject root in built) if (!(root.name.StartsWith("Popup") || Hidden.Contains(" " + root.name + " "))) root.SetActive(true);
        return built[0];
    }

    static void Place(string spec)
    {
        // The first word is the path; the rest are applied in order, so each field=value goes to
        // the component named just before it.
        string[] parts = spec.Split(' ');
        string[] path = parts[0].Split('/');
        // An existing root with that name is reused, so later specs add to the same object.
        GameObject go = built.Find(r => r.name == path[0]) ?? NewObject(path[0], null);
        placed.Add(go);
        for (int i = 1; i < path.Length; i++)
        {
            Transform parent = go.transform;
            // An existing child with the same name is reused; otherwise a new child is created
            // under the current object.
            go = Enumerable.Range(0, parent.childCount).Select(k => parent.GetChild(k).gameObject).FirstOrDefault(g => g.name == path[i])
                ?? NewObject(path[i], parent);
            placed.Add(go);
        }
        Component last = null;
        foreach (string p in parts.Skip(1))
        {
            int eq = p.IndexOf('=');
            // "off" deactivates only the object at the end of the path.
            if (p == "off") go.SetActive(false);
            else if (p == "prefab") go.transform.parent.GetComponent<EasyObjectPool>().poolInfo.Add(new PoolInfo { poolName = go.name, prefab = go });
            else if (eq > 0)
            {
                // The key is looked up first as a public field, then as a property of the same
                // name. For example, "buttonType=RESET" is parsed case-insensitively into that
                // member's enum type.
                FieldInfo f = last.GetType().GetField(p.Substring(0, eq));
                PropertyInfo q = last.GetType().GetProperty(p.Substring(0, eq));
                if (f != null) f.SetValue(last, Parse(p.Substring(eq + 1), f.FieldType));
                else q.SetValue(last, Parse(p.Substring(eq + 1), q.PropertyType));
            }
            else
            {
                // GetComponent comes first, so naming a type again for the same object reuses the
                // existing component rather than adding another.
                last = go.GetComponent(TypeNamed(p)) ?? go.AddComponent(TypeNamed(p));
                toWire.Add(last);
                // Only components declared on root objects (one-element paths) count as scene
                // singletons.
                if (path.Length == 1) singles.Add(last);
            }
        }
    }

    /// <summary>
    /// Only roots start inactive and are recorded in built; children keep their default active
    /// state and their local transform.
    /// </summary>
    static GameObject NewObject(string name, Transform parent)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        else
        {
            go.SetActive(false);
            built.Add(go);
        }
        return go;
    }

    /// <summary>
    /// Resolves a type name against the game assembly and then the engine assembly.
    /// </summary>
    static Type TypeNamed(string name)
    {
        if (types == null)
        {
            types = new Dictionary<string, Type>();
            foreach (Type t in Game.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()))
            {
                // For a short name, the first type seen wins, so a game type shadows an engine
                // type of the same name; full names always map exactly.
                if (!types.ContainsKey(t.Name)) types[t.Name] = t;
                types[t.FullName] = t;
            }
        }
        // An unknown name throws from the dictionary indexer.
        return types[name];
    }

    /// <summary>Gives each null public field of an engine-object type (or array/List of them) its part of the scene.</summary>
    static void Wire(Component c)
    {
        // Engine and library components are left as they are; only game scripts are wired.
        if (c.GetType().Assembly != Game) return;
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Readonly fields and fields already set by a spec, an initialiser or an earlier Wire
            // are skipped, so a second Wire on the same component changes nothing it already
            // filled.
            if (f.IsInitOnly || f.GetValue(c) != null) continue;
            string key = f.DeclaringType.Name + "." + f.Name;
            Type t = f.FieldType;
            string[] link = Links.TryGetValue(key, out string l) ? l.Split(' ') : null;
            // Strings become empty.
            if (t == typeof(string)) f.SetValue(c, "");
            else if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                // With a link, the size is the number of linked paths; otherwise it comes from
                // Lengths, and unlisted keys give 0, leaving an empty but non-null array or list.
                int n = link != null ? link.Length : Length(key);
                IList list = t.IsArray ? Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < n; i++)
                {
                    // Unlinked elements are named after the field plus their index, so listMine
                    // with size 4 looks for listMine0 to listMine3; the index also feeds
                    // ByPosition.
                    object item = link != null ? Resolve(link[i], e) : Make(e, f.Name + i, c, i);
                    if (t.IsArray) list[i] = item; else list.Add(item);
                }
                f.SetValue(c, list);
            }
            else if (typeof(Object).IsAssignableFrom(t)) f.SetValue(c, (link != null ? Resolve(link[0], t) : null) ?? Make(t, f.Name, c, 0));
        }
    }

    static int Length(string key)
    {
        // Keys not listed in Lengths give size 0 and are not counted.
        if (!Lengths.TryGetValue(key, out int[] sizes)) return 0;
        uses.TryGetValue(key, out int n);
        uses[key] = n + 1;
        // The nth use takes the nth size and clamps to the last one: for Mine.listRoom, use 2
        // gives 17 and use 5 gives 16.
        return sizes[Math.Min(n, sizes.Length - 1)];
    }

    static object Resolve(string path, Type t)
    {
        string[] names = path.Split('/');
        // The first name goes through EngineLoop.Find; each later name is searched anywhere below
        // among placed objects, so "Building0/upgradeItem" need not be a direct child.
        GameObject go = EngineLoop.Find(names[0]);
        for (int i = 1; go != null && i < names.Length; i++) go = FindPlaced(go, names[i]);
        // A missing object returns null, which lets Wire fall back to Make; GameObject fields get
        // the object itself.
        if (go == null || t == typeof(GameObject)) return go;
        // Transform types get the object's transform; other components are fetched, or added when
        // absent.
        return typeof(Transform).IsAssignableFrom(t) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
    }

    /// <summary>One scene part for a field: a singleton already in the scene, an asset, or a child named after the field.</summary>
    static object Make(Type t, string name, Component owner, int index)
    {
        // Non-engine element types get their default: a zeroed value type, or null for a reference
        // type.
        if (!typeof(Object).IsAssignableFrom(t)) return t.IsValueType ? Activator.CreateInstance(t) : null;
        if (t.Assembly == Game)
        {
            // For a game script type, a root-level component of exactly that type is used first,
            // then the owner or its nearest ancestor carrying one. A GameManager field on a script
            // under GameManager therefore gets the root's component.
            Component one = singles.Find(s => s.GetType() == t);
            for (Transform p = owner.transform; one == null && p != null; p = p.parent) one = p.gameObject.GetComponent(t);
            if (one != null) return one;
        }
        // A sprite is created and named after the field.
        if (t == typeof(Sprite)) return new Sprite(name);
        // Asset types that are not components are created with their parameterless constructor and
        // named after the field; abstract types, or types without that constructor, stay null.
        if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
        {
            if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
            Object asset = (Object)Activator.CreateInstance(t);
            asset.name = name;
            return asset;
        }
        // Abstract component types are left null.
        if (t.IsAbstract) return null;
        // A placed descendant named like the field is reused; otherwise a new child is created
        // under the owner, and that child is not marked as placed.
        GameObject go = FindPlaced(owner.gameObject, name) ?? NewObject(name, owner.transform);
        if (t == typeof(GameObject)) return go;
        if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
        Component comp = go.GetComponent(t) ?? go.AddComponent(t);
        // ByPosition keys that start with this type's name set fields from the element index: a
        // DayItem made as element 3 gets dayIndex 4.
        foreach (var kv in ByPosition.Where(kv => kv.Key.StartsWith(t.Name + ".")))
            t.GetField(kv.Key.Substring(t.Name.Length + 1)).SetValue(comp, kv.Value(index));
        // Popups and Hidden views created on demand start inactive, like their root counterparts.
        if (t.Name.StartsWith("Popup") || Hidden.Contains(" " + t.Name + " ")) go.SetActive(false);
        // The new component is wired in turn, so its own references are filled before it is
        // returned.
        Wire(comp);
        return comp;
    }

    /// <summary>A placed object with that name below the given one.</summary>
    static GameObject FindPlaced(GameObject under, string name)
    {
        // Searches depth-first, each child before its siblings' subtrees, and returns the first
        // placed match.
        for (int i = 0; i < under.transform.childCount; i++)
        {
            GameObject child = under.transform.GetChild(i).gameObject;
            GameObject found = child.name == name && placed.Contains(child) ? child : FindPlaced(child, name);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>Text to a value of the given type: number, bool, enum by name or string.</summary>
    public static object Parse(string text, Type t)
    {
        // Enum values are matched by name, ignoring case.
        if (t.IsEnum) return Enum.Parse(t, text, true);
        // A sprite is made with the text as its name.
        if (t == typeof(Sprite)) return new Sprite(text);
        // Invariant culture makes number text use a dot as its decimal separator whatever the
        // system locale.
        return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
    }
}
