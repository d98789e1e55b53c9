/*
 * Fills and shows the recruit slots. OnActive grows the card array to the slot count and restores
 * each saved candidate. It replaces expired or empty ones while the shared timer allows, then
 * writes the timer back. Update ticks every card shown, and OnRemoveCandidate frees a slot so that
 * the next OnActive can refill it.
 */
using System;
using UnityEngine;

/// <summary>
/// Recruit popup. Slot i (3 + "recuirt_slot") keeps its candidate in pref "Slot"+i until it is
/// hired, rejected or expires. An empty slot gets a new candidate whenever "timeNew" is not in
/// the future, and each new one moves "timeNew" 3 hours on.
/// </summary>
public class PopupCandidates : MonoBehaviour
{
    private const int NEW_TIME = 3 * 3600;
    public Transform grid;
    public Transform tutPoint;
    private Candidate[] cards = new Candidate[0];

    public void OnActive()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            GameManager.instance.SetPopup(gameObject);
        }
        int maxSlot = 3 + Constant.GetIntPref("recuirt_slot", 0);
        if (cards.Length < maxSlot)
        {
            // The array only ever grows, and cards already shown stay where they are.
            Array.Resize(ref cards, maxSlot);
        }
        string timeData = Constant.GetStringPref("timeNew", string.Empty);
        // A missing saved time counts as now, so the first empty slot gets a candidate at once.
        DateTime timeNew = timeData.Equals(string.Empty) ? Constant.GetTimeNow() : Convert.ToDateTime(timeData);
        for (int i = 0; i < maxSlot; i++)
        {
            if (cards[i] != null)
            {
                continue;
            }
            string slot = Constant.GetStringPref("Slot" + i, string.Empty);
            CandidateData data = slot.Equals(string.Empty) ? null : CandidateData.FromJson(slot);
            // When CheckTime returns true for a stored candidate, it is dropped and the slot is
            // treated as empty.
            if (data == null || data.CheckTime())
            {
                data = null;
                if (timeNew <= Constant.GetTimeNow())
                {
                    data = CandidateData.NewCandidate();
                    // For example, with timeNew 7 hours ago and three empty slots, all three get
                    // candidates while timeNew moves to 4 hours ago, 1 hour ago and then 2 hours
                    // ahead; a fourth slot would stay empty.
                    timeNew = timeNew.AddSeconds(NEW_TIME);
                }
                Constant.SetStringPref("Slot" + i, data == null ? string.Empty : data.ToJson());
            }
            if (data != null)
            {
                cards[i] = MyPool.SpawnObj("UI", "Candidate", grid).GetComponent<Candidate>();
                cards[i].transform.localScale = Vector3.one;
                cards[i].Init(data, this);
            }
        }
        // The time is saved in the sortable "s" format, which Convert.ToDateTime reads back.
        Constant.SetStringPref("timeNew", timeNew.ToString("s"));
    }

    void Update()
    {
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i] != null)
            {
                cards[i].DoUpdate();
            }
        }
    }

    public void OnRemoveCandidate(Candidate candidate)
    {
        int i = Array.IndexOf(cards, candidate);
        if (i >= 0)
        {
            cards[i] = null;
            // Clearing the pref makes the next OnActive treat this slot as empty.
            Constant.SetStringPref("Slot" + i, string.Empty);
        }
    }

    /// <summary>The tutorial's recruit: hires the first candidate shown, or a new one.</summary>
    public void AddCandidateTut()
    {
        Candidate first = Array.Find(cards, c => c != null);
        if (first != null)
        {
            first.OnHire();
        }
        else
        {
            GameData.GetInstance().AddaManager(CandidateData.NewCandidate().aManager);
        }
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }
}
