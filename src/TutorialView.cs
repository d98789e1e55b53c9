/*
 * Runs the game's guided tutorial chapters as step-numbered state machines layered over the UI.
 * Awake restores progress from saved prefs: tutorial_index plus one completion flag per chapter.
 * Each frame, Update picks one chapter from tutIndex and the start/can flags and acts on the
 * current Step, usually by speaking a guide line through Talk or by placing the hole highlight
 * over a control. The player moves a chapter on by tapping the dialog, which goes to OnSkipText,
 * or by tapping the highlighted control, which goes to OnClickHole and performs the real game
 * action. Talk, Talking and GuideDisappear share mess, tmp and talking to type, complete and hide
 * the guide's speech; they wait in realtime, so they still run while Time.timeScale is zero.
 * Chapter starts and completions are saved through Constant prefs and reported as Firebase
 * "tutorial" events.
 */
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialView : MonoBehaviour
{
    /// <summary>
    /// Guide character; Talking also reads its SkeletonGraphic to switch between the looping Speak
    /// and Idle animations and to check its alpha.
    /// </summary>
    public Animator guide;
    /// <summary>
    /// Speech bubble holding textMessage; Talking opens it and GuideDisappear closes and hides it.
    /// </summary>
    public Animator message;
    public Text textMessage;
    /// <summary>
    /// Highlight moved over the control the current step wants tapped; OnClickHole carries out that
    /// step's action and usually hides it again.
    /// </summary>
    public Transform hole;
    public GameObject hole1;
    /// <summary>
    /// Full target message of the current line, with rich-text tags; set by Talk.
    /// </summary>
    private string mess;
    /// <summary>
    /// Text shown so far; it grows while Talking types. tmp equal to mess is the test every skip
    /// handler uses for "line finished".
    /// </summary>
    private string tmp;
    /// <summary>
    /// Shared timer for waits inside chapters; most users add Time.deltaTime, and each resets it
    /// when its wait ends.
    /// </summary>
    private float tmpTime;
    /// <summary>
    /// Current position in the active chapter. In most chapters Update acts on an even value and
    /// moves to the next odd one, which then waits for a dialog or hole tap.
    /// </summary>
    private int step = 0;
    public bool isTutUpgrade = false;
    /// <summary>
    /// These defaults are replaced in Awake by the saved prefs, except isTutRush, which only
    /// EndAllTurorial writes.
    /// </summary>
    public bool isTutRecuitment = true;
    public bool isTutMonster = true;
    public bool isTutRush = true;
    public bool isTutReset = true;
    public bool isFreeBoost = false;
    public bool isFreeGun = false;
    /// <summary>
    /// Main chapter counter, saved as tutorial_index: 0 is first upgrades, 1 is the multi-upgrade,
    /// 3 is unlocking a cell. Any other value lets the flag-driven chapters run. Awake overwrites
    /// the initial 2.
    /// </summary>
    public int tutIndex = 2;
    public PopupCandidates popupCandicate;
    public PopupManagerDetail popupDetail;
    public Transform btRecuitment;
    public BottomButton btReset;
    public ResetView resetView;
    public GameObject motelBuilding;
    public ResetSkillItem btUpgradeMotel;
    public GameObject hand2;
    public GameObject handmap;
    public GameObject btType;
    public Transform iconFreeGun;
    private bool startTutBoost = false;
    private bool startTutRecuitMent = false;
    private bool startTutChoseManager = false;
    private bool startTutMonster = false;
    private bool startTutReset = false;
    /// <summary>
    /// False for one second after a tap completes a typed line, so a quick second tap does not also
    /// advance Step; EnableSkip sets it back.
    /// </summary>
    private bool skipText = true;
    /// <summary>
    /// Mine list scroll view, disabled while a chapter points at fixed screen positions; it stays
    /// null outside the scene named SampleScene.
    /// </summary>
    private ScrollRect scrRect;
    public GameObject hand1;
    private bool canStartTutGun;
    private bool canFreeBoost;
    private int roomIndexCache = 0;
    /// <summary>
    /// True while a Talking coroutine runs; Talk will not start a second one.
    /// </summary>
    private bool talking = false;
    /// <summary>
    /// Pooled pointer hand from the "UI" pool, spawned in the first chapter and returned by
    /// OnChangeUpgradeType or at step 8.
    /// </summary>
    private Transform tmpHand;
    private bool canStartTutMonster;
    /// <summary>
    /// Room chosen in the choose-manager chapter; later steps place the hole over it and open its
    /// manager popup.
    /// </summary>
    private int indexCell;

    public ParticleSystem effectBoost;

    /// <summary>
    /// Used here only to build analytics action names, suffixed with a digit (e.g.
    /// TUTORIAL_RESET4); the values do not match tutIndex.
    /// </summary>
    public enum TUTORIAL_INDEX
    {

        TUTORIAL_UNLOCK = 0,
        TUTORIAL_MONSTER,
        TUTORIAL_RECUIRT,
        TUTORIAL_MANAGER,
        TUTORIAL_RESET
    }




    /// <summary>
    /// Invoke runs on scaled time, so this 2 second delay stretches when Time.timeScale is lowered.
    /// </summary>
    public void ActiveMissionUnlockRoom3()
    {
        Invoke("UnlockCell3Mission", 2f);
    }

    void UnlockCell3Mission()
    {
        GameManager.instance.popupMission.SetDetailMission(DALVEREX_BaseGameData.ConditionType.UNLOCK_ROOM);
    }

    /// <summary>
    /// Also true whenever this overlay is active in the hierarchy, whichever chapter it is showing.
    /// </summary>
    public bool IsTutManager()
    {
        return startTutRecuitMent || startTutChoseManager || gameObject.activeInHierarchy;
    }
    public bool IsTutMonster()
    {
        return startTutMonster;
    }
    /// <summary>
    /// Either skips the gun chapter and goes straight to the monster fight, or arms UpdateTutGun
    /// from step 0 and shows the overlay.
    /// </summary>
    public void StartFreeGun()
    {
        // The key is "free_" plus the enum name, i.e. free_TAP_DAMAGE, not the free_gun_tut key
        // that EndFreeGun writes.
        bool isSaveTutGun = Constant.GetBoolPref("free_" + BtBoostTrial.BOOST_TYPE.TAP_DAMAGE, false);


        if (GameManager.instance.isAutoPack || isSaveTutGun)
        {
            EndFreeGun();

            GameManager.instance.StartMonsterEvent();
            GameManager.instance.MoveToMonsterFight();
            return;
        }


        if (!isSaveTutGun)
        {
            // talking is cleared so the first Talk in UpdateTutGun starts its own coroutine.
            canStartTutGun = true;
            Step = 0;
            tmpTime = 0;
            talking = false;
            gameObject.SetActive(true);
        }


    }



    /// <summary>
    /// Loads each chapter's saved completion flag and decides whether the overlay stays visible
    /// after a restart.
    /// </summary>
    void Awake()
    {
        isTutUpgrade = Constant.GetBoolPref("isTutUpgrade", false);
        tutIndex = Constant.GetIntPref("tutorial_index", 0);
        isTutRecuitment = Constant.GetBoolPref("manager_tut", false);
        isTutMonster = Constant.GetBoolPref("monster_tut", false);
        isTutReset = Constant.GetBoolPref("reset_tut", false);
        isFreeBoost = Constant.GetBoolPref("free_boost_tut", false);
        isFreeGun = Constant.GetBoolPref("free_gun_tut", false);

        // Once the manager chapter is done, the free boost chapter counts as done too.
        if (isTutRecuitment)
            isFreeBoost = true;

        Step = 0;
        if (tutIndex == 1)
            GameManager.instance.popupMission.SetDetailMission(DALVEREX_BaseGameData.ConditionType.UPGRADE_ROOM);

        // Past the unlock chapter, a pending free boost arms that chapter; otherwise the overlay
        // is hidden.
        if (tutIndex >= 4)
        {
            if (!isFreeBoost)
            {
                canFreeBoost = true;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        if (SceneManager.GetActiveScene().name == "SampleScene")
        {
            scrRect = GameManager.instance.listMineView[0].GetComponent<ScrollRect>();
        }
    }

    /// <summary>
    /// Marks the gun chapter done in prefs and memory and stops Update from running UpdateTutGun.
    /// </summary>
    public void EndFreeGun()
    {
        Constant.SetBoolPref("free_gun_tut", true);
        isFreeGun = true;
        canStartTutGun = false;
    }



    /// <summary>
    /// Writes every chapter's completion pref and sets tutorial_index to 5, so none of the tutIndex
    /// 0, 1 or 3 branches runs afterwards.
    /// </summary>
    public void EndAllTurorial()
    {
        Constant.SetIntPref("tutorial_index", 5);
        Constant.SetBoolPref("boost_tut", true);
        Constant.SetBoolPref("manager_tut", true);
        Constant.SetBoolPref("monster_tut", true);
        Constant.SetBoolPref("reset_tut", true);
        Constant.SetBoolPref("isTutUpgrade", true);
        Constant.SetBoolPref("free_boost_tut", true);
        Constant.SetBoolPref("free_gun_tut", true);

        isTutUpgrade = false;
        isTutRecuitment = true;
        isTutMonster = true;
        isTutRush = true;
        isTutReset = true;
        isFreeBoost = true;
        isFreeGun = true;

        tutIndex = 5;
    }




    /// <summary>
    /// Gives scrolling back whenever the overlay is hidden, including mid-chapter.
    /// </summary>
    private void OnDisable()
    {
        if (scrRect != null)
            scrRect.enabled = true;
    }

    /// <summary>
    /// Logs action_name "TUTORIAL_MONSTER1" (enum name plus digit) with type user and value
    /// completed; StartTutMonster logs the same name with type game.
    /// </summary>
    public void EndTutMonster()
    {
        isTutMonster = true;
        Constant.SetBoolPref("monster_tut", isTutMonster);

        Firebase.Analytics.Parameter[] paraEnd = {
              new Firebase.Analytics.Parameter("action_name", TutorialView.TUTORIAL_INDEX.TUTORIAL_MONSTER.ToString()+1),
              new Firebase.Analytics.Parameter("action_type", "user"),
              new Firebase.Analytics.Parameter("value", "completed")
        };
        Constant.LogFirebaseEvent("tutorial", paraEnd);
    }



    /// <summary>
    /// Reads the saved index directly, so it works without an instance and ignores any unsaved
    /// tutIndex.
    /// </summary>
    public static int GetTutorialIndex()
    {
        return Constant.GetIntPref("tutorial_index", 0);
    }

    // Reset


    public void StartTutReset()
    {
        // Runs once: the done flag is set and saved before the chapter plays, so an interrupted
        // reset tutorial is not replayed.
        if (!isTutReset)
        {
            isTutReset = true;

            startTutReset = true;
            gameObject.SetActive(true);
            Step = 0;
            // Opens the reset screen right away; UpdateTutReset then waits one second at step 0
            // before speaking.
            resetView.OnClickUpgrade();
            Constant.SetBoolPref("reset_tut", isTutReset);

            if (GameManager.instance.popupOffline.gameObject.activeInHierarchy)
            {
                GameManager.instance.popupOffline.gameObject.SetActive(false);
            }

            tmpTime = 0;
            hand2.SetActive(false);

            Firebase.Analytics.Parameter[] paraEnd = {
              new Firebase.Analytics.Parameter("action_name", TutorialView.TUTORIAL_INDEX.TUTORIAL_RESET.ToString()+4),
              new Firebase.Analytics.Parameter("action_type", "game"),
              new Firebase.Analytics.Parameter("value", string.Empty)
        };
            Constant.LogFirebaseEvent("tutorial", paraEnd);
        }
    }






    /// <summary>
    /// Pauses the game with Time.timeScale 0. Talking and GuideDisappear still run because they
    /// wait in realtime. The pause ends when OnClickHole handles step 3.
    /// </summary>
    public void StartTutMonster()
    {
        Time.timeScale = 0;
        isTutMonster = true;
        GameManager.instance.ClearAllPopups();
        // Saved at start, so the monster tutorial is not offered again even if it is interrupted.
        Constant.SetBoolPref("monster_tut", isTutMonster);
        startTutMonster = true;
        int roomID = GameManager.instance.MonsterEvent.roomID;
        // Scrolls to the locked room just past the monster's room; UpdateMonsterTutorial later
        // places the hole over that room's lock.
        GameManager.instance.listMine[GameManager.instance.MonsterEvent.mineID].MoveToRoomIndex(roomID + 1);
        scrRect.enabled = false;
        Step = 0;

        gameObject.SetActive(true);

        if (GameManager.instance.popupOffline.gameObject.activeInHierarchy)
        {
            GameManager.instance.popupOffline.gameObject.SetActive(false);
        }
        Firebase.Analytics.Parameter[] paraEnd = {
              new Firebase.Analytics.Parameter("action_name", TutorialView.TUTORIAL_INDEX.TUTORIAL_MONSTER.ToString()+1),
              new Firebase.Analytics.Parameter("action_type", "game"),
              new Firebase.Analytics.Parameter("value", string.Empty)
        };
        Constant.LogFirebaseEvent("tutorial", paraEnd);
        // StartChicken(10f) is called while Time.timeScale is 0.
        BoostManager._instance.StartChicken(10f);
    }

    /// <summary>
    /// Called as GuideDisappear's onDone once the recruitment chapter ends, so the choose-manager
    /// chapter follows it directly.
    /// </summary>
    void StartChoseManager()
    {
        gameObject.SetActive(true);
        startTutChoseManager = true;
        Step = 0;
        scrRect.enabled = false;

        if (GameManager.instance.popupOffline.gameObject.activeInHierarchy)
        {
            GameManager.instance.popupOffline.gameObject.SetActive(false);
        }

        Firebase.Analytics.Parameter[] paraEnd = {
              new Firebase.Analytics.Parameter("action_name", TutorialView.TUTORIAL_INDEX.TUTORIAL_MANAGER.ToString()+3),
              new Firebase.Analytics.Parameter("action_type", "game"),
              new Firebase.Analytics.Parameter("value", string.Empty)
        };
        Constant.LogFirebaseEvent("tutorial", paraEnd);
    }




    /// <summary>
    /// Replaces the message and clears the shown text. If a Talking coroutine is already running,
    /// no new one starts and this call's onDone is never invoked; the running coroutine ends by
    /// showing the new mess.
    /// </summary>
    public void Talk(string messageText, System.Action onDone = null)
    {
        mess = messageText;
        tmp = string.Empty;
        textMessage.text = tmp;
        // StartCoroutine needs this GameObject active, so callers activate the overlay before
        // talking.
        if (!talking)
            StartCoroutine(Talking(onDone));
    }

    /// <summary>
    /// Starts the recruitment chapter unless its saved flag is already set; steps then run in the
    /// startTutRecuitMent branch of Update.
    /// </summary>
    public void StartTutManager()
    {
        isTutRecuitment = Constant.GetBoolPref("manager_tut", false);
        if (isTutRecuitment) return;
        GameManager.instance.ClearAllPopups();
        // Saved before the badge shows, so its OnEnable sees the flag and starts counting candidates;
        // the tabs locked until this flag open now.
        isTutRecuitment = true;
        Constant.SetBoolPref("manager_tut", isTutRecuitment);
        foreach (BottomButton tab in GameManager.instance.listButtonView) tab.OnEnableImg();
        btRecuitment.gameObject.SetActive(true);
        // Rebuilds the layout now so the newly shown recruitment button has its final position
        // when step 2 moves the hole onto it.
        LayoutRebuilder.ForceRebuildLayoutImmediate(btRecuitment.transform.parent.GetComponent<RectTransform>());
        startTutRecuitMent = true;
        gameObject.SetActive(true);
        Step = 0;
        // The scroll stays disabled until OnClickHole step 6 re-enables it or the overlay is
        // disabled.
        scrRect.enabled = false;

        if (GameManager.instance.popupOffline.gameObject.activeInHierarchy)
        {
            GameManager.instance.popupOffline.gameObject.SetActive(false);
        }

        Firebase.Analytics.Parameter[] paraEnd = {
              new Firebase.Analytics.Parameter("action_name", TutorialView.TUTORIAL_INDEX.TUTORIAL_RECUIRT.ToString()+2),
              new Firebase.Analytics.Parameter("action_type", "game"),
              new Firebase.Analytics.Parameter("value", string.Empty)
        };
        Constant.LogFirebaseEvent("tutorial", paraEnd);
    }

    /// <summary>
    /// Jumps straight to tutIndex 4 with the overlay hidden, skipping the tutIndex 3 unlock dialog,
    /// and logs the unlock start.
    /// </summary>
    public void StartTutorialUnlock()
    {
        gameObject.SetActive(false);
        GameManager.instance.listMine[0].MoveToRoomIndex(1);
        Constant.SetIntPref("tutorial_index", 4);
        tutIndex = 4;


        if (GameManager.instance.popupOffline.gameObject.activeInHierarchy)
        {
            GameManager.instance.popupOffline.gameObject.SetActive(false);
        }

        Firebase.Analytics.Parameter[] paraEnd = {
              new Firebase.Analytics.Parameter("action_name", TutorialView.TUTORIAL_INDEX.TUTORIAL_UNLOCK.ToString()+0),
              new Firebase.Analytics.Parameter("action_type", "game"),
              new Firebase.Analytics.Parameter("value", string.Empty)
        };
        Constant.LogFirebaseEvent("tutorial", paraEnd);
    }

    /// <summary>
    /// Plain wrapper over step; OnClickHole's reset branch writes the field directly with the same
    /// effect.
    /// </summary>
    public int Step
    {
        get { return step; }
        set { step = value; }
    }

    /// <summary>
    /// Shows the guide and bubble, types the message without its tags one character per 0.01
    /// realtime seconds, then shows the full tagged text. After one second it runs onDone and
    /// returns the guide to Idle.
    /// </summary>
    IEnumerator Talking(System.Action onDone)
    {
        talking = true;
        // A hidden guide is shown and its appear animation is given 0.3 s; a faded guide (alpha at
        // most 0.5) only replays the animation.
        if (!guide.gameObject.activeSelf)
        {
            guide.gameObject.SetActive(true);
            guide.Play("GuideAppear", 0, 0f);
            yield return new WaitForSecondsRealtime(0.3f);
        }
        else if (guide.GetComponent<SkeletonGraphic>().color.a <= 0.5f)
            guide.Play("GuideAppear", 0, 0f);
        guide.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "Speak", true);
        if (!message.gameObject.activeSelf)
        {
            message.gameObject.SetActive(true);
            message.Play("OpenMessage", 0, 0f);
        }
        else
            message.Play("OpenMessage", 0, 0f);
        // Gives the bubble's OpenMessage animation 0.3 s before typing starts.
        yield return new WaitForSecondsRealtime(0.3f);

        // Drops every character from '<' through the matching '>', so "Go
        // <color='#A60000'>now</color>!" types as "Go now!" and no half-written tag is ever
        // displayed.
        bool skip = false;
        string copyMess = string.Empty;
        for (int c = 0; c < mess.Length; c++)
        {
            if (mess[c] == '<')
                skip = true;
            if (mess[c] == '>')
            {
                skip = false;
                continue;
            }
            if (skip)
                continue;
            copyMess += mess[c];
        }

        // Typing stops early when a skip handler has set tmp to mess, since tmp is then at least
        // as long as copyMess.
        while (tmp.Length < copyMess.Length)
        {
            if (tmp.Equals(mess)) break;
            tmp += copyMess[tmp.Length];
            textMessage.text = tmp;
            yield return new WaitForSecondsRealtime(0.01f);
        }
        // Replaces the plain typed text with the tagged message so the colours appear once the
        // line is complete.
        tmp = mess;
        textMessage.text = mess;
        talking = false;
        // The one-second pause happens after talking is cleared, so a new Talk in this window
        // starts a second coroutine.
        yield return new WaitForSecondsRealtime(1f);
        onDone?.Invoke();
        guide.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "Idle", true);
    }
    /// <summary>
    /// Clears the text, closes the bubble, plays the guide's exit animation and hides both, 0.3
    /// realtime seconds apart. It can then deactivate the whole overlay before running onDone.
    /// </summary>
    IEnumerator GuideDisappear(bool deactive = false, System.Action onDone = null)
    {
        // Clearing tmp makes the next tap at an odd step complete the stored message instead of
        // advancing.
        tmp = string.Empty;
        textMessage.text = tmp;
        message.Play("CloseMessage", 0, 0f);
        textMessage.text = string.Empty;
        yield return new WaitForSecondsRealtime(0.3f);
        guide.Play("GuideDisappear", 0, 0f);
        yield return new WaitForSecondsRealtime(0.3f);
        guide.gameObject.SetActive(false);
        message.gameObject.SetActive(false);
        if (deactive)
            gameObject.SetActive(false);
        onDone?.Invoke();
    }
    void FirstTutUpdate()
    {

    }

    /// <summary>
    /// Step 0 speaks the first line; a tap moves it to 2. Step 2 speaks the second and, when that
    /// line is done, places the hole over the monster room's lock. OnClickHole handles step 3.
    /// </summary>
    void UpdateMonsterTutorial()
    {
        switch (Step)
        {
            case 0:
                Step = 1;
                Talk(ConvertToNormalText(CustomLocalization.Get("tutorialMonster_0")));
                break;
            case 2:
                Step = 3;
                Talk(ConvertToNormalText(CustomLocalization.Get("tutorialMonster_1")), () =>
                 {
                     hole.gameObject.SetActive(true);
                     int roomID = GameManager.instance.MonsterEvent.roomID;
                     // roomID + 1 matches the room StartTutMonster scrolled to.
                     hole.position = GameManager.instance.listMine[GameManager.instance.MonsterEvent.mineID].listRoom[roomID + 1].roomUI.lockView.transform.position;
                     GameManager.instance.listMine[GameManager.instance.MonsterEvent.mineID].listRoom[roomID + 1].HideHandTap();
                 });
                break;
        }
    }


    /// <summary>
    /// Returns the pointer hand to the pool so it does not stay on a button after the upgrade type
    /// changes.
    /// </summary>
    public void OnChangeUpgradeType()
    {
        if (tmpHand != null)
        {
            MyPool.DespawnObj("UI", tmpHand);
            tmpHand = null;
        }

    }

    /// <summary>
    /// Runs 10 s after the free boost chapter ends, by Invoke from Update. It activates the overlay
    /// first because Talk starts a coroutine.
    /// </summary>
    public void StartBoostMonster()
    {
        gameObject.SetActive(true);
        Talk("Each Mine will have its own <color='#A60000'>Monster Challenge</color>, take these it if you want a huge profit bonus!");
        canStartTutMonster = true;
        Step = 0;
    }

    /// <summary>
    /// Drives the active chapter. tutIndex 0, 1 and 3 come first; otherwise the first set flag
    /// wins, in this order: pending free boost, monster boost, boost, recruitment, choose manager,
    /// monster, reset, gun.
    /// </summary>
    private void Update()
    {

        // First chapter: three taps through lines, then a pointer on room 0's upgrade button. The
        // guide hides after more than one upgrade and speaks again at 10 upgrades. One second
        // later it moves on to tutIndex 1.
        if (tutIndex == 0)
        {
            switch (Step)
            {
                case 0:
                    Step = 1;
                    string tmpText = CustomLocalization.Get("tutorial1_0");
                    // Localized lines carry tags in square brackets; this turns "[b]x[/b]" into
                    // "<b>x</b>", as ConvertToNormalText does.
                    tmpText = tmpText.Replace("[", "<");
                    tmpText = tmpText.Replace("]", ">");

                    Talk(tmpText);
                    break;
                case 2:
                    Step = 3;
                    tmpText = CustomLocalization.Get("tutorial1_1");

                    tmpText = tmpText.Replace("[", "<");
                    tmpText = tmpText.Replace("]", ">");

                    Talk(tmpText);
                    break;
                case 4:
                    Step = 5;

                    tmpText = CustomLocalization.Get("tutorial1_2");
                    tmpText = tmpText.Replace("[", "<");
                    tmpText = tmpText.Replace("]", ">");
                    // A tap at step 5 already moves to 6 and Update then to 7; the guard stops a
                    // late onDone from dropping back to 6 and spawning the hand again.
                    Talk(tmpText, () =>
                  {
                      if (Step < 6)
                      {
                          Step = 6;
                      }
                  });
                    break;
                case 6:
                    Step = 7;
                    // Lets taps pass through the overlay's Image so the player can press the real
                    // upgrade button.
                    GetComponent<Image>().raycastTarget = false;


                    if (tmpHand == null)
                    {
                        // Spawned as a child of the button at its origin and turned 150 degrees
                        // about z to point at it.
                        tmpHand = MyPool.SpawnObj("UI", "handmap", GameManager.instance.listMine[0].listRoom[0].roomUI.btUpgrade.transform);
                        tmpHand.transform.localPosition = Vector3.zero;
                        tmpHand.localEulerAngles = Vector3.forward * 150;

                    }


                    break;

                case 8:
                    // Room 0 is checked here, so step 8 waits until it has been upgraded 10 or
                    // more times.
                    if (GameManager.instance.listMine[0].listRoom[0].GetUpgradeTime() >= 10)
                    {
                        Step = 9;

                        Talk(CustomLocalization.Get("tutorial1_3"), () =>
                        {
                            Step = 10;
                        });

                        if (tmpHand != null)
                        {
                            MyPool.DespawnObj("UI", tmpHand);
                            tmpHand = null;
                        }
                    }



                    break;

                case 10:


                    // One second after the last line, the chapter advances to tutIndex 1 (saved)
                    // and the mission switches to room upgrades.
                    tmpTime += Time.deltaTime;
                    if (tmpTime > 1f)
                    {
                        tmpTime = 0;

                        tutIndex = 1;
                        Constant.SetIntPref("tutorial_index", tutIndex);
                        Step = 0;

                        GameManager.instance.popupMission.SetDetailMission(DALVEREX_BaseGameData.ConditionType.UPGRADE_ROOM);
                    }
                    break;
            }

            // Checked after the switch, so it also runs in the frame that case 6 reaches step 7.
            if (Step == 7)
            {
                if (GameManager.instance.listMine[0].listRoom[0].GetUpgradeTime() > 1)
                {
                    StartCoroutine(GuideDisappear());
                    Step = 8;
                }
            }

            return;
        }


        // Multi-upgrade chapter. If X10 is already selected, it goes straight to step 4. Otherwise
        // the player taps through a line, then taps the hole on the type button, which switches to
        // X10 in OnClickHole step 3.
        if (tutIndex == 1)
        {

            switch (Step)
            {
                case 0:
                    if (GameManager.instance.UpgradeType == GameManager.UPGRADE_TYPE.X10)
                    {
                        Step = 4;
                    }
                    else
                    {
                        Talk(CustomLocalization.Get("Okay genius, let's try the <color='#A60000'>Multi-Upgrade</color> next and push it further!"));
                        // Blocks taps to the game while the intro line is showing; step 4 opens
                        // them again.
                        GetComponent<Image>().raycastTarget = true;
                        Step = 1;
                    }
                    break;
                case 2:
                    Talk(CustomLocalization.Get("With this you can upgrade <color='#A60000'>10 times faster!</color>"));
                    hole.gameObject.SetActive(true);
                    hole.position = btType.transform.position;
                    Step = 3;
                    break;
                case 4:
                    GetComponent<Image>().raycastTarget = false;

                    Step = 5;
                    Talk(CustomLocalization.Get("Upgrade this cell to <color='#A60000'>level 100</color> and get a Suprise!"));

                    tmpTime = 0;



                    break;
            }

            // The chapter ends when room 0 reaches 100 upgrades: Step is reset, the index jumps to
            // 3, and the overlay blocks taps again.
            if (Step == 5)
            {
                if (GameManager.instance.listMine[0].listRoom[0].GetUpgradeTime() >= 100)
                {
                    Step = 0;

                    tutIndex = 3;
                    Constant.SetIntPref("tutorial_index", tutIndex);

                    GetComponent<Image>().raycastTarget = true;
                }
            }

        }
        else if (tutIndex == 3)
        {

            // Unlock chapter: after one tapped line, it scrolls to room 1, shows its unlock
            // button, and jumps to step 9 to close.
            switch (Step)
            {
                case 0:
                    Step = 1;
                    Talk(CustomLocalization.Get("Now it's time to go deeper! <color='#A60000'>Unlock</color> the cells now!"));

                    break;
                case 2:



                    GameManager.instance.listMine[0].MoveToRoomIndex(1);
                    GameManager.instance.listMine[0].listRoom[1].roomUI.btUnlock.gameObject.SetActive(true);
                    // Jumps over steps 3 to 8, so the hole is never shown in this flow.
                    Step = 9;

                    break;

                case 9:

                    // Adds 1 per frame rather than seconds, so this passes 2 on the third frame.
                    tmpTime++;
                    if (tmpTime > 2f)
                    {
                        // The overlay stays on while the free boost is pending, so Update arms that
                        // chapter next, as Awake does after a restart.
                        StartCoroutine(GuideDisappear(isFreeBoost, () =>
                        {
                            tutIndex = 4;
                            gameObject.SetActive(!isFreeBoost);
                            Step = 0;
                        }));


                        // Progress is saved at once; the callback switches the in-memory tutIndex
                        // to 4 only after the 0.6 s of GuideDisappear.
                        Constant.SetIntPref("tutorial_index", 4);
                        Constant.SetBoolPref("isTutUpgrade", true);
                        // Moves off 9 so the close does not run again while GuideDisappear is
                        // playing.
                        Step = 10;
                        tmpTime = 0;
                    }
                    break;
            }

        }
        else if (!isFreeBoost)
        {
            // Sets the flag only in memory and arms the free boost chapter for the next frame; the
            // saved free_boost_tut stays false until that chapter finishes.
            isFreeBoost = true;
            canFreeBoost = true;
        }
        else if (canFreeBoost)
        {
            switch (Step)
            {
                case 0:
                    // Waits until room 2 is unlocked. If the saved "freeboost" flag is already
                    // set, the chapter closes without speaking.
                    if (RoomController.IsUnlock(2))
                    {

                        bool isFree = Constant.GetBoolPref("freeboost", false);
                        if (isFree)
                        {
                            isFreeBoost = true;
                            canFreeBoost = false;
                            Constant.SetBoolPref("free_boost_tut", true);
                            gameObject.SetActive(false);
                        }
                        else
                        {
                            Step = 1;


                            Talk("There's one way to <color='#A60000'>boost</color> the mine production faster.");
                        }

                    }

                    break;

                case 2:

                    StartCoroutine(GuideDisappear());
                    // The player must activate the boost from the popup that opens here; step 3
                    // then watches for it.
                    AdBoostController.instance.OnShowBoostFirstTime();

                    GetComponent<Image>().raycastTarget = false;

                    Step = 3;
                    break;
                case 3:
                    // Any active boost event ends the chapter: the popup closes, the effect plays,
                    // completion is saved, and the monster boost talk is scheduled for 10 s later.
                    if (AdBoostController.instance.ActiveEventCount > 0)
                    {

                        AdBoostController.instance.popupBoost.OnBack();
                        effectBoost.Play();
                        Step = 0;
                        isFreeBoost = true;
                        Constant.SetBoolPref("free_boost_tut", true);
                        canFreeBoost = false;
                        Invoke("StartBoostMonster", 10);


                        GetComponent<Image>().raycastTarget = true;
                        gameObject.SetActive(false);
                    }

                    break;
            }



        }
        else
        if (canStartTutMonster)
        {
            switch (Step)
            {
                case 1:
                    // After the player taps through the single monster boost line, the timed event
                    // starts and the overlay closes.
                    GameManager.instance.ActiveTimeEvent();
                    StartCoroutine(GuideDisappear(true));
                    gameObject.SetActive(false);
                    Step = 2;
                    canStartTutMonster = false;
                    break;
            }
        }
        else
        if (startTutBoost)
        {


            // Boost chapter: two tapped lines, each followed by the hole on the boost button of
            // room roomIndexCache; step 9 saves boost_tut and hides the overlay.
            switch (Step)
            {
                case 0:

                    Step = 1;
                    Talk(CustomLocalization.Get("tutorial5_0"));



                    break;
                case 2:



                    Step = 3;
                    hole.gameObject.SetActive(true);
                    hole.position = GameManager.instance.listMine[0].listRoom[roomIndexCache].roomUI.btBoost.transform.position;
                    break;
                case 4:


                    Step = 5;

                    Talk(CustomLocalization.Get("tutorial5_1"), () =>
                    {
                        if (Step < 6)
                        {
                            Step = 6;
                        }
                    });

                    break;
                case 6:
                    Step = 7;
                    hole.gameObject.SetActive(true);
                    hole.position = GameManager.instance.listMine[0].listRoom[roomIndexCache].roomUI.btBoost.transform.position;
                    break;

                case 9:
                    // Scrolling is given back here because the overlay is being hidden.
                    startTutBoost = false;

                    scrRect.enabled = true;
                    StartCoroutine(GuideDisappear(true));

                    Constant.SetBoolPref("boost_tut", true);
                    Step = 0;
                    break;
            }


            return;
        }
        else if (startTutRecuitMent)
        {


            // Recruitment chapter: one tapped line, the hole on the recruitment button, then a
            // line and the hole on the candidate popup's tutPoint. OnClickHole steps 3 and 6
            // advance it.
            string tmpText;
            switch (Step)
            {
                case 0:


                    Step = 1;


                    tmpText = ConvertToNormalText(CustomLocalization.Get("tutorialManager_0"));
                    Talk(CustomLocalization.Get(tmpText));


                    hole.gameObject.SetActive(false);
                    break;
                case 2:
                    Step = 3;
                    // Shown for OnClickHole step 3, which opens the candidate popup.
                    hole.gameObject.SetActive(true);
                    hole.position = btRecuitment.transform.position;
                    break;
                case 4:
                    Step = 5;

                    tmpText = ConvertToNormalText(CustomLocalization.Get("tutorialManager_1"));
                    Talk(tmpText, () =>
                     {
                         // Case 5 moves to step 6 on the next frame, so this guard stops the
                         // callback from rewinding once the hole is up, or after the chapter has
                         // ended.
                         if (Step < 6 && startTutRecuitMent)
                         {
                             Step = 6;
                         }
                     });

                    break;
                // Runs the frame after case 4, so the hole appears on the candidate popup while
                // the line is still being typed.
                case 5:
                    Step = 6;
                    hole.gameObject.SetActive(true);
                    hole.position = popupCandicate.tutPoint.position;
                    break;

                case 9:

                    break;
            }

            return;
        }
        else if (startTutChoseManager)
        {
            UpdateChooseManagerTutorial();
        }
        else
        {
            if (startTutMonster)
            {

                UpdateMonsterTutorial();
                return;
            }
            else
            {
                if (startTutReset)
                {
                    UpdateTutReset();
                    return;
                }
                else
                {
                    if (canStartTutGun)
                    {
                        UpdateTutGun();
                    }
                }
            }

        }
    }
    /// <summary>
    /// Gun chapter: two tapped lines, the second of which shows the gun icon. Step 4 hides the
    /// guide and puts the hole on the icon. Any hole tap then ends the chapter through
    /// TutGunHoleClick.
    /// </summary>
    void UpdateTutGun()
    {


        switch (Step)
        {
            case 0:

                Talk("Before fighting monsters, I bring <color='#A60000'>Mini Gun</color> to support you.");

                Step = 1;
                break;
            case 2:
                Talk("Please tap on <color='#A60000'>Gun icon</color> to equip them.");

                iconFreeGun.gameObject.SetActive(true);

                Step = 3;
                break;
            case 4:
                StartCoroutine(GuideDisappear());
                hole.gameObject.SetActive(true);
                hole.position = iconFreeGun.position;
                Step = 5;
                break;
        }
    }

    /// <summary>
    /// Hands out the free gun, saves the chapter as done and hides the overlay.
    /// </summary>
    void TutGunHoleClick()
    {
        hole.gameObject.SetActive(false);
        GameManager.instance.popupTrial.OnGunClickFree();
        EndFreeGun();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reset chapter after the reset screen opens. It waits one second, speaks a line, then speaks
    /// again and highlights the motel building. After that it highlights the motel's upgrade button
    /// and finally shows hand2.
    /// </summary>
    void UpdateTutReset()
    {
        switch (Step)
        {
            case 0:
                tmpTime += Time.deltaTime;
                if (tmpTime > 1f)
                {
                    Step = 11;
                    tmpTime = 0;


                    // Forces a fresh Talking coroutine for this line even if an earlier one is
                    // still running.
                    talking = false;
                    Talk(ConvertToNormalText(CustomLocalization.Get("tutorialReset_4")));
                }
                break;
            case 12:

                Step = 13;
                tmpTime = 0;
                Talk("Tap on an <color='#A60000'>empty land</color> to upgrade!", () =>
                 {
                     hole.gameObject.SetActive(true);
                     // The building sits in the map camera's view, but the hole is placed in main
                     // camera space: the map camera gives screen coordinates, and
                     // ScreenToWorldPoint reads pos.z as the distance in front of the main camera.
                     Vector3 pos = GameManager.instance.mapView.mapCamera.WorldToScreenPoint(motelBuilding.transform.position);
                     pos.z = 8.7f;
                     Vector3 worldPos = Camera.main.ScreenToWorldPoint(pos);
                     // Overrides the projected depth with a fixed z for the hole.
                     worldPos.z = -1.3f;
                     hole.position = worldPos;
                 });
                break;
            case 14:
                tmpTime += Time.deltaTime;
                if (tmpTime > 1f)
                {
                    Step = 15;
                    tmpTime = 0;


                    hole.gameObject.SetActive(true);
                    // Positioned one second after the building tap in OnClickHole step 13.
                    hole.position = btUpgradeMotel.button1.transform.position;
                    StartCoroutine(GuideDisappear());
                }
                break;
            case 16:


                // Ends the chapter and leaves hand2 showing; StartTutReset hid it when the chapter
                // began.
                gameObject.SetActive(false);
                hand2.SetActive(true);
                startTutReset = false;

                guide.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Marks the unlock chapter finished and points the mission popup at fighting monsters.
    /// </summary>
    public void SetEndUnlockTut()
    {
        tutIndex = 4;
        Constant.SetIntPref("tutorial_index", 4);
        GameManager.instance.popupMission.SetDetailMission(DALVEREX_BaseGameData.ConditionType.FIGHT_MONSTER);

    }

    /// <summary>
    /// Turns bracket markup from localized strings into rich-text tags, e.g. "[color=red]x[/color]"
    /// becomes "&lt;color=red&gt;x&lt;/color&gt;".
    /// </summary>
    private string ConvertToNormalText(string des)
    {
        string temp = des.Replace("[", "<");
        temp = temp.Replace("]", ">");
        return temp;
    }

    /// <summary>
    /// Choose-manager chapter. It speaks two tapped lines, then scrolls to a room and highlights
    /// its avatar. The manager popup and a manager in it follow, then two more lines, and finally
    /// the Assign button, which OnClickHole step 17 uses to end the chapter.
    /// </summary>
    void UpdateChooseManagerTutorial()
    {

        switch (Step)
        {
            case 0:
                Step = 1;
                talking = false;
                Talk(ConvertToNormalText(CustomLocalization.Get("tutorialManager_2")));
                break;
            case 2:
                Step = 3;
                Talk(ConvertToNormalText(CustomLocalization.Get("tutorialManager_3")));
                break;
            case 4:
                // Step 100 is the pause while the list scrolls to the chosen room.
                Step = 100;
                indexCell = 0;
                // Picks the highest unlocked room from 5 down to 1; with rooms 0 to 2 unlocked, it
                // picks 2. If only room 0 is unlocked, the loop never matches and indexCell stays
                // 0.
                for (int i = 5; i > 0; i--)
                {
                    if (!GameManager.instance.listMine[0].listRoom[i].IsLock())
                    {
                        indexCell = i;
                        break;
                    }
                }
                GameManager.instance.listMine[0].MoveToRoomIndex(indexCell);


                break;
            case 100:
                // Waits one second for the scroll before placing the hole on the room's avatar.
                tmpTime += Time.deltaTime;
                if (tmpTime > 1f)
                {
                    Step = 5;
                    hole.gameObject.SetActive(true);
                    hole.position = GameManager.instance.listMine[0].listRoom[indexCell].roomUI.avatar.transform.position;
                }
                break;
            case 6:
                Step = 7;
                Talk(ConvertToNormalText(CustomLocalization.Get("tutorialManager_4")));
                hole.gameObject.SetActive(true);
                hole.position = GameManager.instance.popupChoseManager.managerPoint.position;
                break;
            case 8:
                // Jumps from 8 to 15, so this line's tap (OnSkipText at 15) leads to step 16.
                Step = 15;
                Talk("Each Guardian will have <color='#A60000'>unique Stats</color>, they will <color='#A60000'>help</color> you a lot of things");

                break;
            case 16:
                Step = 17;
                Talk(ConvertToNormalText(CustomLocalization.Get("tutorialManager_9")));

                hole.gameObject.SetActive(true);
                hole.position = popupDetail.btAssign.transform.position;
                break;
        }

    }
    /// <summary>
    /// Dialog tap. While a line is still typing, the tap shows it in full and blocks advancing for
    /// one second; a tap on a finished line advances Step by one. Only the listed waiting steps of
    /// the active chapter respond.
    /// </summary>
    public void OnSkipText()
    {
        if (tutIndex == 0 || tutIndex == 3 || startTutBoost || canFreeBoost)
        {
            // Step 5 also covers the third line of the first chapter, whose onDone would advance
            // it anyway.
            if (step == 1 || step == 3 || step == 5)
            {
                if (!tmp.Equals(mess))
                {
                    tmp = mess;
                    textMessage.text = tmp;
                    skipText = false;
                    Invoke("EnableSkip", 1);
                }
                else
                    if (skipText)
                    Step++;
            }


            return;
        }
        else if (tutIndex == 1)
        {
            // At step 5 a tap only completes the line: Update waits there for the 100 upgrades.
            if (step == 1 || step == 5)
            {
                if (!tmp.Equals(mess))
                {
                    tmp = mess;
                    textMessage.text = tmp;
                    skipText = false;
                    Invoke("EnableSkip", 1);
                }
                else
                    if (skipText && step == 1)
                    Step++;
            }

            return;
        }
        else
            if (canStartTutMonster)
        {
            if (!tmp.Equals(mess))
            {
                tmp = mess;
                textMessage.text = tmp;
                skipText = false;
                Invoke("EnableSkip", 1);
            }
            else
                    if (skipText)
                Step++;

            return;
        }


        // Reached only after the tutIndex 0, 1 and 3 branches and canStartTutMonster, since each
        // of those returns.
        if (canStartTutGun)
        {
            if (step == 1 || step == 3)
            {
                if (!tmp.Equals(mess))
                {
                    tmp = mess;
                    textMessage.text = tmp;
                    skipText = false;
                    Invoke("EnableSkip", 1);
                }
                else
                    if (skipText)
                    Step++;
            }

            return;
        }


        if (startTutRecuitMent)
        {
            if (step == 1)
            {
                if (!tmp.Equals(mess))
                {
                    tmp = mess;
                    textMessage.text = tmp;
                    skipText = false;
                    Invoke("EnableSkip", 1);
                }
                else
                    if (skipText)
                    Step++;
            }


            return;
        }
        if (startTutChoseManager)
        {

            // Same rule as above. In addition, if a tap finds the line complete but skipping still
            // blocked and no EnableSkip pending, it schedules one so a later tap can advance.
            if (step == 1 || step == 3 || step == 9 || step == 11 || step == 13 || step == 15)
            {
                if (!tmp.Equals(mess))
                {
                    tmp = mess;
                    textMessage.text = tmp;
                    skipText = false;
                    Invoke("EnableSkip", 1);
                }
                else
                    if (skipText)
                    Step++;
                else
                    if (!IsInvoking("EnableSkip"))
                    Invoke("EnableSkip", 1);
            }


        }
        else
        if (startTutMonster)
        {
            // This branch never clears skipText. Invoke timers run on scaled time, which
            // StartTutMonster set to zero, so a scheduled EnableSkip would not fire here.
            if (step == 1)
            {
                if (!tmp.Equals(mess))
                {
                    tmp = mess;
                    textMessage.text = tmp;
                }
                else
                    if (skipText)
                    Step++;
            }

        }
        else
        if (startTutReset)
        {
            OnResetSkip();
        }
    }

    /// <summary>
    /// Invoked one second after a tap completes a line, so taps can advance Step again.
    /// </summary>
    void EnableSkip()
    {
        skipText = true;
    }

    /// <summary>
    /// Dialog taps for the reset chapter, with the same complete-then-advance rule; the reset flow
    /// here reaches only step 11 of these.
    /// </summary>
    private void OnResetSkip()
    {
        if (step == 1 || step == 3 || step == 7 || step == 5 || step == 11)
        {
            if (!tmp.Equals(mess))
            {
                tmp = mess;
                textMessage.text = tmp;
                skipText = false;
                Invoke("EnableSkip", 1);
            }
            else
                if (skipText)
                Step++;
        }
    }


    /// <summary>
    /// Hole tap: performs the game action the current step highlighted and advances Step, using the
    /// same chapter priority as OnSkipText.
    /// </summary>
    public void OnClickHole()
    {
        if (tutIndex == 0)
        {

        }
        else
        if (tutIndex == 1)
        {
            if (Step == 2)
                GameManager.instance.listMine[0].listRoom[0].OnUpgradeRoom();
            if (Step == 3)
            {
                Step = 4;
                GameManager.instance.OnChangeUpgradeTypeClick();
                hole.gameObject.SetActive(false);
            }

        }
        else
        if (tutIndex == 3)
        {
            if (Step == 7)
            {
                // Unlocks room 1 for the player, then waits for "Well done!" to finish before
                // moving to step 9.
                GameManager.instance.listMine[0].listRoom[1].OnUnlockClick();
                Step = 8;
                hole.gameObject.SetActive(false);

                Talk("Well done!", () =>
                 {
                     Step = 9;
                 });
                Constant.SetIntPref("tutorial_index", 4);


                Firebase.Analytics.Parameter[] paraEnd = {
              new Firebase.Analytics.Parameter("action_name", TutorialView.TUTORIAL_INDEX.TUTORIAL_UNLOCK.ToString()+0),
              new Firebase.Analytics.Parameter("action_type", "user"),
              new Firebase.Analytics.Parameter("value", "completed")
        };
                Constant.LogFirebaseEvent("tutorial", paraEnd);
            }
        }
        else
        if (startTutRecuitMent)
        {
            if (Step == 3)
            {
                // Opens the candidate popup from the highlighted recruitment button.
                popupCandicate.OnActive();

                Step = 4;


                hole.gameObject.SetActive(false);
            }
            else
                if (Step == 6)
            {
                // Second tap on the candidate popup ends recruitment: completion is saved and
                // logged, a tutorial candidate is added, the popup closes, and the choose-manager
                // chapter starts once the guide has hidden.
                popupCandicate.OnActive();
                startTutRecuitMent = false;
                scrRect.enabled = true;

                isTutRecuitment = true;
                Constant.SetBoolPref("manager_tut", isTutRecuitment);

                Firebase.Analytics.Parameter[] paraEnd = {
              new Firebase.Analytics.Parameter("action_name", TutorialView.TUTORIAL_INDEX.TUTORIAL_RECUIRT.ToString()+2),
              new Firebase.Analytics.Parameter("action_type", "user"),
              new Firebase.Analytics.Parameter("value", "completed")
        };
                Constant.LogFirebaseEvent("tutorial", paraEnd);

                Step = 0;
                hole.gameObject.SetActive(false);
                StartCoroutine(GuideDisappear(false, StartChoseManager));
                popupCandicate.AddCandidateTut();
                popupCandicate.OnBack();

            }
        }
        else
        if (startTutChoseManager)
        {
            if (Step == 5)
            {

                // Opens manager selection for the room chosen at step 4.
                GameManager.instance.popupChoseManager.Active(GameManager.instance.listMine[0].listRoom[indexCell]);
                Step = 6;

                hole.gameObject.SetActive(false);
            }
            else
                if (Step == 7)
            {
                GameManager.instance.popupChoseManager.OnClickManagerTut();
                Step = 8;


                hole.gameObject.SetActive(false);
            }
            else
                if (Step == 17)
            {
                // Assigns the manager, closes the selection popup, hides the overlay, logs
                // completion and points the mission at monster fights.
                popupDetail.Assign();
                Step = 18;
                hole.gameObject.SetActive(false);

                GameManager.instance.popupChoseManager.Deactive();

                StartCoroutine(GuideDisappear(true));
                startTutChoseManager = false;
                scrRect.enabled = true;



                Firebase.Analytics.Parameter[] paraEnd = {
              new Firebase.Analytics.Parameter("action_name", TutorialView.TUTORIAL_INDEX.TUTORIAL_MANAGER.ToString()+3),
              new Firebase.Analytics.Parameter("action_type", "user"),
              new Firebase.Analytics.Parameter("value", "completed")
        };
                Constant.LogFirebaseEvent("tutorial", paraEnd);

                GameManager.instance.popupMission.SetDetailMission(DALVEREX_BaseGameData.ConditionType.FIGHT_MONSTER);
            }
            else
            {
                // At these steps a hole tap works like a dialog tap without the one-second block:
                // the first tap completes the line, the next advances.
                if (Step == 11 || Step == 13 || Step == 15)
                {


                    if (!tmp.Equals(mess))
                    {
                        tmp = mess;
                        textMessage.text = tmp;
                    }
                    else
                        Step++;

                }
            }



        }
        else if (startTutMonster)
        {
            if (Step == 3)
            {
                Step = 4;
                // Unpauses the game before handing the click to the locked monster room.
                Time.timeScale = 1;
                int roomID = GameManager.instance.MonsterEvent.roomID;
                GameManager.instance.listMine[GameManager.instance.MonsterEvent.mineID].listRoom[roomID + 1].RoomClick();

                gameObject.SetActive(false);
                startTutMonster = false;
                scrRect.enabled = true;
            }
        }
        else
        if (startTutReset)
        {
            // step 9 confirms the reset. Like 11, it is not reached in the flow UpdateTutReset
            // drives, which goes from 0 to 11 by dialog tap and then 12 to 16.
            if (step == 9)
            {
                resetView.Confirm();
                step = 10;


                Constant.SetBoolPref("reset_tut", true);
                hole.gameObject.SetActive(false);



                Firebase.Analytics.Parameter[] paraEnd = {
              new Firebase.Analytics.Parameter("action_name", TutorialView.TUTORIAL_INDEX.TUTORIAL_RESET.ToString()+4),
              new Firebase.Analytics.Parameter("action_type", "user"),
              new Firebase.Analytics.Parameter("value", "completed")
        };
                Constant.LogFirebaseEvent("tutorial", paraEnd);

            }
            else
                if (step == 11)
            {
                resetView.OnClickUpgrade();
                step = 12;

                Constant.SetBoolPref("reset_tut", true);
                hole.gameObject.SetActive(false);
            }
            else if (step == 13)
            {
                // Clicks the motel's parent Building, the same object UpdateTutReset highlighted
                // at step 12.
                motelBuilding.transform.parent.GetComponent<Building>().Click();
                step = 14;
                hole.gameObject.SetActive(false);
            }
            else
                if (step == 15)
            {
                // Upgrades the motel; UpdateTutReset then ends the chapter at step 16.
                btUpgradeMotel.Upgrade();
                step = 16;
                hole.gameObject.SetActive(false);

            }

        }
        else
            if (canStartTutGun)
        {
            // A hole tap at any step of the gun chapter ends it.
            TutGunHoleClick();
        }




    }
}
