using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reset (prestige) view: shows the medals a reset would pay now; Confirm pays them, resets
/// the mines and counts "reset_time".
/// </summary>
public class ResetView : MonoBehaviour
{
    public Text textReward;
    private int reward;

    public void OnClickUpgrade()
    {
        gameObject.SetActive(true);
        reward = Constant.GetResetRewardValue(Constant.GetTotalPrisonAllMine());
        textReward.text = Constant.ToDoubleString(reward);
    }

    public void Confirm()
    {
        reward = Constant.GetResetRewardValue(Constant.GetTotalPrisonAllMine());
        if (reward <= 0)
        {
            GameManager.instance.ShowMessage("Nothing to gain from a reset yet");
            return;
        }
        VangManager.GetInstance().TotalHuyChuong += reward;
        GameManager.instance.ResetMines();
        int count = Constant.GetIntPref("reset_time", 0) + 1;
        Constant.SetIntPref("reset_time", count);
        Constant.LogFirebaseEvent("reset", new Parameter("medal", reward), new Parameter("reset_time", count));
        textReward.text = Constant.ToDoubleString(0);
    }
}
