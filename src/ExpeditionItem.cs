/*
 * Drives one offer card in the expedition list. ExpeditionView asks CanStart whether the slot is
 * open, then either locks the card or gives it an offer through Init. Init shows the title, hours,
 * tier art and reward icons. ToData hands the offer back as JSON for saving, and clicking the card
 * passes it to ExpeditionView.OnDetailClick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionItem : MonoBehaviour
{
    public Text textTitle, textTime;
    public Image bg, bg1;
    public Transform listRewardParent;
    public List<ExpeditionReward> listRewardItem;
    public enum EXPEDITION_TYPE
    {
        COMMON, RARE, EPIC
    }
    public ExpeditionData data;
    public Sprite[] listBg;
    public Color[] listBgColor;
    public GameObject detailView, lockView;
    public int index;
    bool eventCall;

    /// <summary>
    /// Slot 0 is always available; other slots need the mine_unlock pref for their index. The first
    /// time a slot is seen open, the callEx pref is set and an unlock event is logged; later calls
    /// read that pref back into eventCall before deciding whether to log.
    /// </summary>
    public bool CanStart()
    {
        if (!eventCall)
        {
            eventCall = Constant.GetBoolPref("callEx" + index, false);
        }
        bool active = false;
        if (index == 0)
        {
            active = true;
        }
        else
        {
            active = Constant.GetBoolPref("mine_unlock" + index, false);
        }

        if (!eventCall && active)
        {
            Constant.SetBoolPref("callEx" + index, true);
            if (index == 0)
            {
                ObdetecControl.LogEvent("Unlock at Common Expedition", "610001");
            }
            else if (index == 1)
            {
                ObdetecControl.LogEvent("Unlock at Crystal Mine", "610002");
            }
            else if (index == 2)
            {
                ObdetecControl.LogEvent("Unlock at Emerald Expedition", "610003");
            }
        }
        return active;
    }

    public void Lock()
    {
        detailView.SetActive(false);
        lockView.SetActive(true);
    }

    /// <summary>
    /// Rolls a fresh offer; saved offers come in through the other overload.
    /// </summary>
    public void Init(EXPEDITION_TYPE pType)
    {
        ExpeditionData pData = new ExpeditionData(pType);
        Init(pData);
    }

    public void Init(ExpeditionData pData)
    {
        detailView.SetActive(true);
        lockView.SetActive(false);
        data = pData;
        switch (data.type)
        {
            case EXPEDITION_TYPE.COMMON:
                textTitle.text = "Common Expedition";
                break;
            case EXPEDITION_TYPE.RARE:
                textTitle.text = "Rare Expedition";
                break;
            case EXPEDITION_TYPE.EPIC:
                textTitle.text = "Epic Expedition";
                break;
        }
        textTime.text = data.timeLoad / 3600 + "h";
        // The tier indexes the art arrays (COMMON 0, RARE 1, EPIC 2), so both arrays need at least
        // three entries.
        bg.sprite = listBg[(int)data.type];
        bg1.color = listBgColor[(int)data.type];
        // Active reward icons go back to the UI pool before new ones are spawned, so setting up a
        // card again does not stack icons.
        for (int i = 0; i < listRewardParent.childCount; i++)
        {
            Transform item = listRewardParent.GetChild(i);
            if (item.gameObject.activeSelf)
            {
                MyPool.DespawnObj("UI", item);
            }
        }
        for (int i = 0; i < data.listType.Length; i++)
        {
            Transform item = MyPool.SpawnObj("UI", "ExpeditionReward", listRewardParent);
            item.localPosition = Vector3.zero;
            // Only the first reward is revealed; the rest show the unknown placeholder.
            item.GetComponent<ExpeditionReward>().Init(data.listType[i], (i == 0));
        }
    }

    public void OnClickDetail()
    {
        ExpeditionView.instance.OnDetailClick(this);
        if (index == 0)
        {
            ObdetecControl.LogEvent("Click Common Expedition Ready", "610004");
        }
        else if (index == 1)
        {
            ObdetecControl.LogEvent("Click Crystal Mine Ready", "610005");
        }
        else if (index == 2)
        {
            ObdetecControl.LogEvent("Click Emerald Mine Ready", "610006");
        }
    }

    public string ToData()
    {
        // A locked card saves as empty, which LoadItems reads as nothing saved.
        if (lockView.activeSelf)
        {
            return string.Empty;
        }
        if (data != null)
        {
            string result = data.ToJson();
            return result;
        }
        return string.Empty;
    }
}
