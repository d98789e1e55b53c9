/*
 * Fills in and handles the popup for one expedition before it starts. Init copies the title,
 * duration and colours from the chosen list item, rebuilds the reward icons and resets every
 * button. OnChangeBonus sums the buttons' bonuses and swaps the start button's sprites to match.
 * OnClickStart only proceeds once that sum is positive. It then stores the expedition in
 * preferences, flags each button's data as away, saves the game and rebuilds the expedition view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionDetail : MonoBehaviour
{
    public Image bg, bg1;
    public Text textTitle, textTime, textTotalBonus;
    public Transform listReward;

    /// <summary>
    /// Holds the bonus sum from the last OnChangeBonus call and gates OnClickStart.
    /// </summary>
    private int totalBonus;
    private ExpeditionData data;
    public BtManagerExpedition[] listBt;
    public Image btBg1, btBg2;

    public void Init(ExpeditionItem pData)
    {
        data = pData.data;
        switch (data.type)
        {
            case ExpeditionItem.EXPEDITION_TYPE.COMMON:
                textTitle.text = "Common Expedition";
                break;
            case ExpeditionItem.EXPEDITION_TYPE.RARE:
                textTitle.text = "Rare Expedition";
                break;
            case ExpeditionItem.EXPEDITION_TYPE.EPIC:
                textTitle.text = "Epic Expedition";
                break;
        }
        // timeLoad is in seconds, so 7200 shows as "2h".
        textTime.text = data.timeLoad / 3600 + "h";
        bg.sprite = pData.bg.sprite;
        bg1.color = pData.bg1.color;
        // Only active children are despawned, which clears rewards left over from an earlier popup
        // before new ones are added.
        for (int i = 0; i < listReward.childCount; i++)
        {
            Transform item = listReward.GetChild(i);
            if (item.gameObject.activeSelf)
                MyPool.DespawnObj("UI", item);
        }
        for (int i = 0; i < data.listType.Length; i++)
        {
            Transform item = MyPool.SpawnObj("UI", "ExpeditionReward", listReward);
            item.localPosition = Vector3.zero;
            // One reward entry is spawned per listed type, and only the first is flagged true.
            item.GetComponent<ExpeditionReward>().Init(data.listType[i], i == 0);
        }
        for (int i = 0; i < listBt.Length; i++)
        {
            listBt[i].SetController(this);
            // Every button gets this popup as its controller and restarts with null data.
            listBt[i].Init(null, true, false);
        }
        totalBonus = 0;
        OnChangeBonus();
        textTotalBonus.text = string.Empty;
        gameObject.SetActive(true);
    }

    public void OnChangeBonus()
    {
        totalBonus = 0;
        for (int i = 0; i < listBt.Length; i++)
        {
            totalBonus += listBt[i].GetBonus();
        }
        // A positive total switches both start-button images to sprites 6 and 7 and shows text
        // such as "15%"; zero falls back to sprites 0 and 1 with no text.
        if (totalBonus > 0)
        {
            btBg1.sprite = GameManager.instance.buttonGray[6];
            btBg2.sprite = GameManager.instance.buttonGray[7];
            textTotalBonus.text = totalBonus.ToString() + "%";
        }
        else
        {
            btBg1.sprite = GameManager.instance.buttonGray[0];
            btBg2.sprite = GameManager.instance.buttonGray[1];
            textTotalBonus.text = string.Empty;
        }
    }

    public void OnClickCancel()
    {
        // Closes the popup without saving anything; only the logged event differs by type.
        ExpeditionView.instance.OnBackPopup();
        switch (data.type)
        {
            case ExpeditionItem.EXPEDITION_TYPE.COMMON:
                ObdetecControl.LogEvent("Click Common Cancel", "610011");
                break;
            case ExpeditionItem.EXPEDITION_TYPE.RARE:
                ObdetecControl.LogEvent("Click Crystal Cancel", "610014");
                break;
            case ExpeditionItem.EXPEDITION_TYPE.EPIC:
                ObdetecControl.LogEvent("Click Emerald Cancel", "610017");
                break;
        }
    }

    public void OnClickStart()
    {
        // With no bonus the click does nothing, so at least one button must add a bonus first.
        if (totalBonus > 0)
        {
            Constant.SetIntPref("expedition_status", 1);
            Constant.SetStringPref("expedition_data", data.ToJson());
            // Stores the moment the expedition ends, now plus timeLoad seconds, in the sortable
            // "s" format.
            Constant.SetStringPref("expedition_start", System.DateTime.Now.AddSeconds(data.timeLoad).ToString("s"));
            for (int i = 0; i < listBt.Length; i++)
            {
                // Buttons without data are skipped.
                if (listBt[i].data != null)
                    listBt[i].data.SetInExpedition();
            }
            // Progress is saved before the popup closes and the view is rebuilt.
            GameData.GetInstance().SaveManager();

            ExpeditionView.instance.OnBackPopup();
            ExpeditionView.instance.Init();
            switch (data.type)
            {
                case ExpeditionItem.EXPEDITION_TYPE.COMMON:
                    ObdetecControl.LogEvent("Click Common Start", "610010");
                    break;
                case ExpeditionItem.EXPEDITION_TYPE.RARE:
                    ObdetecControl.LogEvent("Click Crystal Start", "610013");
                    break;
                case ExpeditionItem.EXPEDITION_TYPE.EPIC:
                    ObdetecControl.LogEvent("Click Emerald Start", "610016");
                    break;
            }
        }
    }
}
