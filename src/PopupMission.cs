using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mission panel: one mission with its description, progress and a claim button shown once it is
/// complete. Claiming pays the reward once and moves on to the next mission.
/// </summary>
public class PopupMission : MonoBehaviour
{
    public Text textDes;
    public Text textProcess;
    public Text textReward;
    public Image process;
    public GameObject btClaim;
    MissionData mission;

    public void SetDetailMission(DALVEREX_BaseGameData.ConditionType type)
    {
        Show(Mission.GetMission(type) ?? Mission.GetMission(null));
    }

    public void Active()
    {
        Show(Mission.GetMission(null));
    }

    void Show(MissionData m)
    {
        mission = m;
        gameObject.SetActive(m != null);
        Refresh();
    }

    void Refresh()
    {
        if (mission == null)
        {
            return;
        }
        mission.GetCurrentProcess();
        textDes.text = mission.GetDescription();
        textProcess.text = mission.GetTextProcess();
        process.fillAmount = mission.GetProcess();
        textReward.text = "+" + Constant.ToDoubleString(mission.number) + " "
            + CustomLocalization.Get("total_" + mission.rewardType.ToString().ToLower());
        btClaim.SetActive(mission.IsComplete() && !mission.IsClaim());
    }

    void Update()
    {
        Refresh();
    }

    public void OnClaim()
    {
        if (Mission.Claim(mission))
        {
            SoundManager.PlaySound("victory");
            GameManager.instance.ShowMessage(textReward.text);
            Show(Mission.GetMission(null));
        }
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
    }
}
