/*
 * One row in the candidate popup for a generated manager with a time limit. Init fills in the
 * stats, stars, rarity frame and skill icons. The controller calls DoUpdate to count down, and
 * when time runs out the row removes itself. Hire adds the manager if a slot is free, and Reject
 * discards it. Both despawn the row to the "UI" pool and log a "recruit" event with status "1" or
 * "0".
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Firebase.Analytics;
public class Candidate : MonoBehaviour
{
    public CandidateData aCandidate;
    /// <summary>
    /// The deadline parsed from the candidate's startTime; DoUpdate counts down to it.
    /// </summary>
    private DateTime startTime = new DateTime();
    public Text textName;
    public Text textHp;
    public Text textControl;
    public Text textCountDown;
    public RectTransform startPoints;
    public Image process;
    public Image skill1;
    public Image skill2;
    public PopupCandidates controller;
    public AvatarGen avatar;
    public Image imgRare1;
    public Image imgRare2;

    public void Init(CandidateData aData, PopupCandidates controller)
    {
        aCandidate = aData;
        avatar.Init(aCandidate.aManager);
        startTime = Convert.ToDateTime(aCandidate.startTime);
        this.controller = controller;
        textName.text = aCandidate.aManager.name;
        textHp.text = aCandidate.aManager.GetHealth().ToString();
        textControl.text = aCandidate.aManager.GetControl().ToString();

        // Shows one star child for each manage point and hides the rest.
        for (int i = 0; i < startPoints.childCount; i++)
        {
            startPoints.GetChild(i).gameObject.SetActive(i < aCandidate.aManager.manage);
        }

        startPoints.sizeDelta = new Vector2(aCandidate.aManager.manage * 21, 23);

        string name = "ui_card_common";
        if (aCandidate.aManager.type == ManagerData.TYPE.RARE)
        {
            name = "ui_card_rare";
        }
        else if (aCandidate.aManager.type == ManagerData.TYPE.EPIC)
        {
            name = "ui_card_epic";
        }
        imgRare1.sprite = GameManager.instance.gameAtlas.GetSprite(name + "_2");
        imgRare2.sprite = GameManager.instance.gameAtlas.GetSprite(name + "_1");

        if (aCandidate.aManager.abilityType == ManagerData.TYPE_ABILITY.NONE)  //Skill image
        {
            skill1.gameObject.SetActive(false);
        }
        else
        {
            skill1.gameObject.SetActive(true);
            // iconSkill is indexed by the ability enum's integer value.
            skill1.sprite = GameManager.instance.iconSkill[(int)aCandidate.aManager.abilityType];
        }
        if (aCandidate.aManager.abilityType1 == ManagerData.TYPE_ABILITY.NONE)  //Skill image
        {
            skill2.gameObject.SetActive(false);
        }
        else
        {
            skill2.gameObject.SetActive(true);
            skill2.sprite = GameManager.instance.iconSkill[(int)aCandidate.aManager.abilityType1];
        }
    }

    public void OnReject()
    {
        // The controller drops this row before it is despawned; aCandidate is still read
        // afterwards for the log.
        controller.OnRemoveCandidate(this);
        MyPool.DespawnObj("UI", transform);

        Parameter[] logParams = new Parameter[] {
             new Parameter ("type_guardian", aCandidate.aManager.type.ToString()),
             new Parameter ("star_guardian", aCandidate.aManager.manage),
             new Parameter ("status", "0"),
             new Parameter ("skill01", aCandidate.aManager.abilityType.ToString()),
             new Parameter ("skill02", aCandidate.aManager.abilityType1.ToString()),
         };
        Constant.LogFirebaseEvent("recruit", logParams);
    }

    public void DoUpdate()
    {
        TimeSpan ts = startTime - Constant.GetTimeNow();

        if (ts.TotalSeconds > 0)
        {
            // Uses Hours rather than TotalHours, so 12 minutes 5 seconds left shows as 0:12:05.
            string runtime = String.Format("{0}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            textCountDown.text = runtime;
            // Fraction of a 30 minute window that is left, e.g. 15 minutes gives 0.5.
            process.fillAmount = (float)ts.TotalSeconds / (60 * 30);
        }
        else
        {
            // Reached once time hits zero or below; the row leaves without logging.
            Leave();
        }
    }

    void Leave()
    {
        controller.OnRemoveCandidate(this);
        MyPool.DespawnObj("UI", transform);
    }

    public void OnHire()
    {
        if (GameData.GetInstance().CanHireManager())
        {
            GameData.GetInstance().AddaManager(aCandidate.aManager);
            controller.OnRemoveCandidate(this);
            MyPool.DespawnObj("UI", transform);
            Parameter[] logParams = new Parameter[] {
            new Parameter ("type_guardian", aCandidate.aManager.type.ToString()),
             new Parameter ("star_guardian", aCandidate.aManager.manage),
             new Parameter ("status", "1"),
             new Parameter ("skill01", aCandidate.aManager.abilityType.ToString()),
             new Parameter ("skill02", aCandidate.aManager.abilityType1.ToString()),
         };
            Constant.LogFirebaseEvent("recruit", logParams);
            Mission.RecruitGuardian();
        }
        else
        {
            // Without a free slot nothing is hired, and the player can instead go to the manager
            // view via OnYes.
            GameManager.instance.popupConfirm.Init("Out of Slot", "Do you need to visit Guardian Manager", () =>
            {
                OnYes();
            }, null);
        }
    }

    public void OnYes()
    {
        // Closes the candidate popup before activating the first button in listButtonView.
        controller.gameObject.SetActive(false);
        GameManager.instance.listButtonView[0].OnClick();
    }
}
