/*
 * Runs the main scene and owns its shared state. Awake registers the static instance and fills
 * missing sprite arrays. Start loads VangManager and the roster, sets up the mines, restores the
 * day clock and mine, and chooses the offline, daily-reward and update popups. Update refreshes
 * the HUD, reports income each second, advances the day every DAY_LENGTH seconds, autosaves every
 * 5 real seconds, and drives or starts the day's monster event. Popups registered through SetPopup
 * form a stack that OnBack closes from the top. The monster event runs StartMonsterEvent,
 * MoveToMonsterFight, OnTapMonster and UpdateMonster, then WinMonster or LoseMonster.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// The main scene's hub: views and popups, the mines, the HUD, the day clock (a day lasts
/// DAY_LENGTH seconds of game time), the daily monster event, offline earnings and the tutorials'
/// start points.
/// </summary>
public class GameManager : MonoBehaviour
{
    public enum UPGRADE_TYPE { X1, X10, X100 }

    public const float DAY_LENGTH = 180f;
    /// <summary>
    /// Offline time is counted up to this many seconds, which is two hours.
    /// </summary>
    public const int OFFLINE_MAX = 7200;

    public static GameManager instance;
    public static int CurrentMineIndex;
    public static BottomButton.TAB startTab = BottomButton.TAB.MINE;
    /// <summary>
    /// Initialized to an empty delegate, so invoking needs no null check.
    /// </summary>
    public static Action<int> OnRemoveManager = delegate { };
    public static Action<ManagerData> OnChangeManager = delegate { };

    public PopupConfirm popupConfirm;
    public PopupChoseManager popupChoseManager;
    public PopupOffline popupOffline;
    public PopupManager popupManager;
    public PopupManagerDetail popupManagerDetail;
    public PopupRate popupRate;
    public PopupDailyReward popupDailyReward;
    public PopupUpdate popupUpdate;
    public PopupTrial popupTrial;
    public PopupOpenChest popupChestOpen;
    public PopupMission popupMission;
    public PopupMoreSlot popupMoreSlot;
    public PopupShop popupShop;
    public PopupPurchaseComplete popupPurchaseComplete;
    public PopupPromote popupPromote;
    public PopupLose popupLose;
    public ResetView resetView;
    public TutorialView tutorialView;
    public MapView mapView;
    public Mine[] listMine;
    public GameObject[] listMineView;
    public BottomButton[] listButtonView;
    public GameObject currentView;
    public Transform textView;
    public GameObject coinIcon;
    public GameObject cashIcon;
    public Text textCoin;
    public Text textCash;
    public Text textMedal;
    public Text textDay;
    public Text textUpgradeType;
    public SpriteAtlas gameAtlas;
    public Sprite[] buttonGray;
    public Sprite[] iconSkill;

    /// <summary>
    /// Reset to 0 by NextDay and set to 1 when the monster is beaten.
    /// </summary>
    public int dayStatus;
    public bool CanActiveEvent = true;
    /// <summary>
    /// The room being assigned, passed by guardian cards to the detail popup; -1 means none.
    /// </summary>
    public int roomIDAssign = -1;
    public UPGRADE_TYPE UpgradeType = UPGRADE_TYPE.X1;
    public MonsterEventData MonsterEvent;
    /// <summary>Part of the current second of production (income is credited each whole second).</summary>
    public float coinTime;
    readonly List<GameObject> popups = new List<GameObject>();
    /// <summary>
    /// dayTime is the seconds into the current day (saved as an int), saveTime the real time of the
    /// last autosave, and checkTime the time accumulated toward the once-a-second tutorial check.
    /// </summary>
    float dayTime, saveTime, checkTime;

    public int Day
    {
        // Read from prefs on every access, defaulting to 1; NextDay writes it.
        get { return Constant.GetIntPref("Day", 1); }
    }

    public bool isAutoPack
    {
        get { return Constant.GetBoolPref("auto_pack", false); }
        set { Constant.SetBoolPref("auto_pack", value); }
    }

    public int gunPackLevel
    {
        get { return Constant.GetIntPref("gun_pack_level", 0); }
        set { Constant.SetIntPref("gun_pack_level", value); }
    }

    void Awake()
    {
        // Set in Awake so other scripts can reach GameManager.instance from their own Start.
        instance = this;
        if (gameAtlas == null)
        {
            // An empty atlas gives the later GetSprite calls an object to call when the scene
            // assigns none.
            gameAtlas = new SpriteAtlas();
        }
        if (buttonGray == null || buttonGray.Length == 0)
        {
            buttonGray = Sprites("ui_button_gray", 8);
        }
        if (iconSkill == null || iconSkill.Length == 0)
        {
            // One icon per TYPE_ABILITY value below MAX.
            iconSkill = Sprites("icon_skill", (int)ManagerData.TYPE_ABILITY.MAX);
        }
        Splash.CountSession();
        TimeController.GetInstance();
    }

    /// <summary>Sprites "name_0".. from the atlas, when the scene gives none.</summary>
    Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = gameAtlas.GetSprite(name + "_" + i);
        }
        return sprites;
    }

    void Start()
    {
        // Coins and roster are loaded before the mines are set up and before CheckOffline reads
        // guardians and income.
        VangManager.GetInstance().Load();
        GameData.GetInstance().Load();
        for (int i = 0; i < listMine.Length; i++)
        {
            listMine[i].Setup(i);
        }
        dayTime = Constant.GetIntPref("day_time", 0);
        // Clamped so a stale saved index still names a mine; if that mine is now locked,
        // OnChangeMine refuses and CurrentMineIndex keeps its previous value.
        OnChangeMine(Mathf.Clamp(Constant.GetIntPref("current_mine", 0), 0, listMine.Length - 1));
        // The boost-monster tutorial is scheduled 3 s later, only once the free-boost tutorial is
        // done and before time events are turned on.
        if (Constant.GetBoolPref("free_boost_tut", false) && !Constant.GetBoolPref("time_event", false))
        {
            tutorialView.Invoke("StartBoostMonster", 3);
        }
        // The daily reward always opens, but the update check is skipped when the offline popup
        // was shown.
        bool offline = CheckOffline();
        popupDailyReward.gameObject.SetActive(true);
        popupDailyReward.Init();
        if (!offline)
        {
            popupUpdate.Check();
        }
        if (startTab != BottomButton.TAB.MINE)
        {
            Invoke("OpenStartTab", 0.1f);
        }
    }

    void OpenStartTab()
    {
        BottomButton.TAB tab = startTab;
        // startTab is cleared before the click, so the next scene load opens on the mine tab
        // unless someone sets it again.
        startTab = BottomButton.TAB.MINE;
        listButtonView[(int)tab].OnClick();
    }

    /// <summary>Shows the offline popup when a minute or more passed since "quit_time"; guardians gain that exp.</summary>
    bool CheckOffline()
    {
        long ticks;
        // A missing or unreadable quit time pays nothing.
        if (!long.TryParse(Constant.GetStringPref("quit_time", string.Empty), out ticks))
        {
            return false;
        }
        // Ticks are saved as UTC, so the gap does not change with time-zone changes.
        double away = (DateTime.UtcNow - new DateTime(ticks, DateTimeKind.Utc)).TotalSeconds;
        // The quit time is rewritten at once, so a later pause and resume counts from now and does
        // not pay the same time twice.
        SaveQuitTime();
        if (away < 60)
        {
            return false;
        }
        // Example: 3 hours away is 10800 s, capped to 7200.
        int second = (int)Math.Min(away, OFFLINE_MAX);
        foreach (ManagerData m in GameData.GetInstance().listManagerData.listManager)
        {
            // Guardians gain experience and are saved even when zero income keeps the popup
            // hidden.
            m.GainExpOffline(second);
        }
        GameData.GetInstance().SaveManager();
        double perSecond = 0;
        foreach (Mine mine in listMine)
        {
            perSecond += mine.GetVangPerSecondOffline();
        }
        if (perSecond <= 0)
        {
            return false;
        }
        // Offers per-second offline income times the counted seconds, with OFFLINE_MAX passed
        // along as the cap.
        popupOffline.Init(second, perSecond * second, OFFLINE_MAX);
        return true;
    }

    void SaveQuitTime()
    {
        Constant.SetStringPref("quit_time", DateTime.UtcNow.Ticks.ToString());
        Constant.SetIntPref("day_time", (int)dayTime);
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveQuitTime();
            GameData.GetInstance().SaveManager();
        }
        else
        {
            // On resume the offline check runs again; its result is ignored here.
            CheckOffline();
        }
    }

    void OnApplicationQuit()
    {
        // Quitting saves exactly as a pause does.
        OnApplicationPause(true);
    }

    void Update()
    {
        VangManager vang = VangManager.GetInstance();
        textCoin.text = Constant.ToDoubleString(vang.TotalVang);
        textCash.text = Constant.ToDoubleString(vang.TotalTien);
        textMedal.text = Constant.ToDoubleString(vang.TotalHuyChuong);
        textDay.text = CustomLocalization.Get("day").Replace("[VALUE]", Day.ToString());
        textUpgradeType.text = UpgradeType.ToString().ToLower();

        // Subtracting 1 keeps the fraction; a long frame leaves coinTime above 1, and the
        // following frames catch up one second each.
        coinTime += Time.deltaTime;
        if (coinTime >= 1)
        {
            coinTime -= 1;
            double income = GetCurrentIncome();
            if (income > 0)
            {
                // Reports one second of the displayed mine's income to Mission.MineCoin.
                Mission.MineCoin(income);
            }
        }
        dayTime += Time.deltaTime;
        if (dayTime >= DAY_LENGTH)
        {
            // At most one day advances per frame; NextDay subtracts DAY_LENGTH and keeps the
            // remainder.
            NextDay();
        }
        // Real time is used, so autosave keeps running when the time scale is 0.
        if (Time.realtimeSinceStartup - saveTime >= 5)
        {
            saveTime = Time.realtimeSinceStartup;
            SaveQuitTime();
            GameData.GetInstance().SaveManager();
        }
        if (MonsterEvent != null)
        {
            UpdateMonster();
        }
        else if (CanActiveEvent && !tutorialView.gameObject.activeSelf && Constant.GetBoolPref("time_event", false)
            && Constant.GetIntPref("event_day", 0) < Day)
        {
            // Reached only with no monster, events allowed, no tutorial showing, time events on
            // and event_day before today, so an event starts at most once per day.
            StartTimeEvent();
        }
        checkTime += Time.deltaTime;
        if (checkTime >= 1)
        {
            // Reset to 0 rather than reduced by 1, so the check runs roughly once per second.
            checkTime = 0;
            CheckTutorials();
        }
    }

    void NextDay()
    {
        dayTime -= DAY_LENGTH;
        int day = Day + 1;
        Constant.SetIntPref("Day", day);
        // MaxDay only ever grows, even if Day were lower.
        Constant.SetIntPref("MaxDay", Mathf.Max(day, Constant.GetIntPref("MaxDay", 0)));
        dayStatus = 0;
        // Updates the HUD text right away; ShowMessage only logs it.
        ShowMessage(textDay.text = CustomLocalization.Get("day").Replace("[VALUE]", day.ToString()));
    }

    /// <summary>
    /// Starts the later tutorials when their turn comes: recruiting from day 4, the reset once it pays 10 medals.
    /// </summary>
    void CheckTutorials()
    {
        // Tutorials wait while another tutorial, a monster event or the chest popup is up.
        if (tutorialView.gameObject.activeSelf || MonsterEvent != null || popupChestOpen.gameObject.activeSelf)
        {
            return;
        }
        if (!Constant.GetBoolPref("manager_tut", false))
        {
            // StartManagerTut waits for day 4 and the monster tutorial itself, so this call
            // repeats every second until those hold.
            StartManagerTut();
        }
        else if (!Constant.GetBoolPref("reset_tut", false)
            && Constant.GetResetRewardValue(Constant.GetTotalPrisonAllMine()) >= 10)
        {
            // Comes only after the manager tutorial; 1000 prisoners give 10 medals and start it.
            tutorialView.StartTutReset();
        }
    }

    public void StartManagerTut()
    {
        if (Day >= 4 && Constant.GetBoolPref("monster_tut", false))
        {
            tutorialView.StartTutManager();
        }
    }

    public void SetPopup(GameObject popup)
    {
        // Removing first moves a re-shown popup to the top of the stack, and a hidden popup simply
        // drops out.
        popups.Remove(popup);
        if (popup.activeSelf)
        {
            popups.Add(popup);
        }
    }

    public void RemovePopup(GameObject popup)
    {
        popups.Remove(popup);
    }

    public void ClearAllPopups()
    {
        foreach (GameObject popup in popups)
        {
            popup.SetActive(false);
        }
        popups.Clear();
    }

    /// <summary>Back key: closes the popup opened last.</summary>
    public void OnBack()
    {
        if (popups.Count == 0)
        {
            return;
        }
        // The last popup added is the top of the stack.
        GameObject popup = popups[popups.Count - 1];
        popups.RemoveAt(popups.Count - 1);
        popup.SetActive(false);
    }

    public void ShowMessage(string text)
    {
        Debug.Log("[message] " + text);
    }

    public void OnShowText(string text, Vector3 screenPos, Color c)
    {
        // Taken from the "UI" pool and parented under textView.
        Transform t = MyPool.SpawnObj("UI", "TextDamage", textView);
        t.position = screenPos;
        t.GetComponent<TextDamage>().Init(text, c);
    }

    public double GetCurrentIncome()
    {
        // Counts only the mine on screen.
        return listMine[CurrentMineIndex].GetCurrentIncome();
    }

    /// <summary>Shows mine m; mine m > 0 opens once the last room of mine m - 1 is unlocked.</summary>
    public void OnChangeMine(int m)
    {
        if (m < 0 || m >= listMine.Length)
        {
            return;
        }
        // Example: mine 1 needs room START_ROOM[1] - 1 = 15, the last room of mine 0, to be
        // unlocked.
        if (m > 0 && !RoomController.IsUnlock(Constant.START_ROOM[m] - 1))
        {
            ShowMessage(CustomLocalization.Get("mine_locked"));
            return;
        }
        CurrentMineIndex = m;
        Constant.SetIntPref("current_mine", m);
        for (int i = 0; i < listMineView.Length; i++)
        {
            listMineView[i].SetActive(i == m);
        }
        currentView = listMineView[m];
    }

    public void OnChangeUpgradeTypeClick()
    {
        // Cycles X1, X10, X100, then back to X1.
        UpgradeType = (UPGRADE_TYPE)(((int)UpgradeType + 1) % 3);
        tutorialView.OnChangeUpgradeType();
    }

    public void OnChangeScene(BottomButton.TAB tab)
    {
        // All three tab views close first, so at most one of them is open after the switch.
        popupManager.gameObject.SetActive(false);
        popupShop.gameObject.SetActive(false);
        resetView.gameObject.SetActive(false);
        switch (tab)
        {
            case BottomButton.TAB.MINE: OnChangeMine(CurrentMineIndex); break;
            case BottomButton.TAB.MANAGER: popupManager.Active(-1); break;
            case BottomButton.TAB.CHEST: popupShop.gameObject.SetActive(true); break;
            case BottomButton.TAB.RESET: resetView.OnClickUpgrade(); break;
            case BottomButton.TAB.MAP: SceneManager.LoadScene("SceneMap"); break;
        }
    }

    /// <summary>After a reset: every room locked except room 0 at level 1, coins 0, mine 1 on screen.</summary>
    public void ResetMines()
    {
        // The monster ends first, so its enemy is despawned before the rooms are relocked.
        EndMonsterEvent();
        for (int i = 0; i < Constant.TOTAL_ROOM; i++)
        {
            RoomController.SetLevel(i, i == 0 ? 1 : 0);
        }
        VangManager.GetInstance().TotalVang = 0;
        // Uses the mine number from before OnChangeMine(0) resets it.
        Mission.Progress(DALVEREX_BaseGameData.ConditionType.RESET_MINE, CurrentMineIndex + 1, 1);
        OnChangeMine(0);
    }

    /// <summary>
    /// The timed monster challenge: once a day while events are on; the first goes through the free-gun tutorial.
    /// </summary>
    public void ActiveTimeEvent()
    {
        // Persistent flag that Update checks before starting each day's event.
        Constant.SetBoolPref("time_event", true);
        CanActiveEvent = true;
    }

    void StartTimeEvent()
    {
        // event_day is written before choosing a path, so the tutorial route also uses up the
        // day's event.
        Constant.SetIntPref("event_day", Day);
        if (!Constant.GetBoolPref("free_gun_tut", false))
        {
            tutorialView.StartFreeGun();
        }
        else
        {
            StartMonsterEvent();
            MoveToMonsterFight();
        }
    }

    public void ManualActiveEvent(int seconds)
    {
        // After the delay it only sets CanActiveEvent back to true.
        Invoke("EnableEvent", seconds);
    }

    void EnableEvent()
    {
        CanActiveEvent = true;
    }

    /// <summary>Spawns the day's monster in the first locked room of the mine on screen.</summary>
    public void StartMonsterEvent()
    {
        // Only one monster event runs at a time.
        if (MonsterEvent != null)
        {
            return;
        }
        Mine mine = listMine[CurrentMineIndex];
        int last = 0;
        // last ends as the highest unlocked room index, or 0 when none is unlocked.
        for (int i = 0; i < mine.listRoom.Count; i++)
        {
            if (!mine.listRoom[i].IsLock())
            {
                last = i;
            }
        }
        MonsterEventData ev = new MonsterEventData();
        ev.mineID = CurrentMineIndex;
        // Clamped to count - 2 so room roomID + 1 exists; example: last = 5 spawns the monster in
        // room 6.
        ev.roomID = Mathf.Max(0, Mathf.Min(last, mine.listRoom.Count - 2));
        RoomController room = mine.listRoom[ev.roomID + 1];
        ev.enemy = MyPool.SpawnObj("Mine", "Enemy", room.roomModel).GetComponent<Enemy>();
        ev.enemy.Init(room);
        // multi starts at 1 and adds the DAMAGE_BOOST rates, and defence starts at 30 and adds the
        // health, of guardians on this mine.
        float multi = 1;
        float defence = 30;
        foreach (ManagerData m in GameData.GetInstance().listManagerData.listManager)
        {
            if (m.CurrentMine() != CurrentMineIndex)
            {
                continue;
            }
            defence += m.GetHealth();
            if (m.abilityType == ManagerData.TYPE_ABILITY.DAMAGE_BOOST)
            {
                multi += m.abilityRate;
            }
            if (m.abilityType1 == ManagerData.TYPE_ABILITY.DAMAGE_BOOST)
            {
                multi += m.abilityRate1;
            }
        }
        // The damage per attack grows with the day: day 4 deals 7.
        ev.damage = 3 + Day;
        ev.hp = ev.hpMax = defence;
        ev.attackTime = ev.enemy.attackTime;
        // The first argument grows with day and mine: day 4 in the second mine gives 15 × 4 × 2 =
        // 120.
        ev.enemy.SetFightData(15 * Day * (CurrentMineIndex + 1), multi, ev.damage);
        MonsterEvent = ev;
    }

    /// <summary>Brings the monster's room into view; the first time, the monster tutorial runs.</summary>
    public void MoveToMonsterFight()
    {
        if (MonsterEvent == null)
        {
            return;
        }
        // Asks the event's mine to move to the room before the monster.
        listMine[MonsterEvent.mineID].MoveToRoomIndex(MonsterEvent.roomID);
        if (!Constant.GetBoolPref("monster_tut", false))
        {
            tutorialView.StartTutMonster();
        }
    }

    /// <summary>A tap on the monster room: the first starts the fight, later ones hit once the monster is engaged.</summary>
    public void OnTapMonster(RoomController room)
    {
        MonsterEventData ev = MonsterEvent;
        if (ev == null)
        {
            return;
        }
        if (!ev.fighting)
        {
            // The first tap only starts the fight and deals no damage.
            ev.fighting = true;
            ev.enemy.Fight();
            ev.enemy.target = room.guardPoint;
        }
        else if (ev.canTakeDamage && ev.enemy.hp > 0)
        {
            // Each later tap deals 1 plus the tap bonus.
            ev.enemy.TakeDamage(1 + GetTapBonus());
        }
    }

    /// <summary>
    /// Sums DAMGETAP_BOOST from both ability slots of the current mine's guardians; rates 0.5 and 1
    /// make each tap deal 2.5.
    /// </summary>
    float GetTapBonus()
    {
        float bonus = 0;
        foreach (ManagerData m in GameData.GetInstance().listManagerData.listManager)
        {
            if (m.CurrentMine() != CurrentMineIndex)
            {
                continue;
            }
            if (m.abilityType == ManagerData.TYPE_ABILITY.DAMGETAP_BOOST)
            {
                bonus += m.abilityRate;
            }
            if (m.abilityType1 == ManagerData.TYPE_ABILITY.DAMGETAP_BOOST)
            {
                bonus += m.abilityRate1;
            }
        }
        return bonus;
    }

    /// <summary>
    /// The defence loses damage each attackTime once the monster attacks; the monster's death wins, a broken
    /// defence loses.
    /// </summary>
    void UpdateMonster()
    {
        MonsterEventData ev = MonsterEvent;
        // The win is checked before the attack, so a dead monster wins even if the defence would
        // break in the same frame.
        if (ev.enemy.hp <= 0)
        {
            WinMonster();
            return;
        }
        // The defence is not drained until the event allows damage.
        if (!ev.canTakeDamage)
        {
            return;
        }
        ev.attackTimeLeft -= Time.deltaTime;
        if (ev.attackTimeLeft > 0)
        {
            return;
        }
        // Adding the period, rather than resetting to it, keeps the remainder, so the attack
        // rhythm does not drift.
        ev.attackTimeLeft += ev.attackTime;
        ev.hp -= ev.damage;
        if (ev.hp <= 0)
        {
            LoseMonster();
        }
    }

    void WinMonster()
    {
        int day = Day;
        // Clearing the event stops UpdateMonster; the dead enemy is not despawned here.
        MonsterEvent = null;
        dayStatus = 1;
        Mission.Progress(DALVEREX_BaseGameData.ConditionType.FIGHT_MONSTER, day, 1);
        List<KeyValuePair<ManagerData.TYPE, int>> cards = new List<KeyValuePair<ManagerData.TYPE, int>>();
        // Every fifth day adds one random guardian card to the chest. The coin amount is 120 times
        // the current income, at least 1, so 50 per second gives 6000.
        if (day % 5 == 0)
        {
            cards.Add(DALVEREX_BaseGameDataMethodExtension.GuardianApplyRandomGuardian(day));
        }
        popupChestOpen.InitDayReward(Math.Max(1, GetCurrentIncome()) * 120, 5, cards, day % 5 == 0 ? 5 : 0, day % 5 == 0);
    }

    void LoseMonster()
    {
        // Despawns the living enemy and clears the event before showing the lose popup with the
        // day.
        EndMonsterEvent();
        popupLose.Init(Day);
    }

    void EndMonsterEvent()
    {
        if (MonsterEvent == null)
        {
            return;
        }
        // Only a living enemy is returned to the pool.
        if (MonsterEvent.enemy.hp > 0)
        {
            MyPool.DespawnObj("Mine", MonsterEvent.enemy.transform);
        }
        MonsterEvent = null;
    }
}
