/*
 * A card showing one manager in the expedition manager picker. Init fills it from a ManagerData,
 * or shows an empty slot for null, with a frame sprite chosen by rarity and a bonus from GetBonus.
 * With choosing enabled, it also shows which mine and level the manager is working in. OnClick
 * either opens the detail popup or selects the manager. If the manager already holds a room,
 * selection first asks for confirmation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BtManagerExpedition : MonoBehaviour
{
    public Text textName;
    public Text textBonus;
    public Text textWorking;
    public Image rarelity;
    public Image rarelity1;
    public RectTransform starPoints;
    public AvatarGen avatar;
    public GameObject info;
    public GameObject empty;
    public GameObject workingView;
    public ManagerData data;
    /// <summary>
    /// OnClick checks this first, so a card opened for detail never reaches the selection path.
    /// </summary>
    private bool canClickDetail = false;
    private bool canClickChose;
    private ExpeditionDetail controller;

    public void SetController(ExpeditionDetail pControl)
    {
        controller = pControl;
    }

    public void Init(ManagerData pData, bool pCanClick, bool pCanClicChose)
    {
        data = pData;
        canClickDetail = pCanClick;
        canClickChose = pCanClicChose;
        if (data != null)
        {
            avatar.gameObject.SetActive(true);
            info.SetActive(true);
            empty.SetActive(false);
            data = pData;
            avatar.Init(data);
            textName.text = data.name;
            // The star strip is 21 units wide per star, e.g. 3 stars give a 63 by 23 rect.
            starPoints.sizeDelta = new Vector2(data.manage * 21, 23);
            // Each rarity has two sprites, named by adding "_2" and "_1" to this base.
            string name = "ui_card_common";
            if (data.type == ManagerData.TYPE.RARE)
            {
                name = "ui_card_rare";
            }
            else if (data.type == ManagerData.TYPE.EPIC)
            {
                name = "ui_card_epic";
            }
            rarelity.sprite = GameManager.instance.gameAtlas.GetSprite(name + "_2");
            rarelity1.sprite = GameManager.instance.gameAtlas.GetSprite(name + "_1");
            textBonus.text = GetBonus() + "%";
            if (canClickChose)
            {
                // A roomIndex of zero or more means the manager is assigned to a room; a negative
                // value means free.
                if (data.roomIndex >= 0)
                {
                    workingView.SetActive(true);
                    int lv = 0;
                    int mine = 0;
                    // Scans START_ROOM from the end to find the last start at or below roomIndex.
                    // With starts 0, 10, 20, roomIndex 12 stops at i = 1, giving mine 2, level 3.
                    // If roomIndex is below every start, mine and level stay 0.
                    for (int i = Constant.START_ROOM.Length - 1; i >= 0; i--)
                    {
                        if (data.roomIndex >= Constant.START_ROOM[i])
                        {
                            mine = i + 1;
                            lv = data.roomIndex - Constant.START_ROOM[i] + 1;
                            break;
                        }
                    }
                    // The label built here is also read by OnClick for the warning text.
                    if (textWorking != null)
                    {
                        textWorking.text = "Mine " + mine + " - " + lv;
                    }
                }
                else
                {
                    workingView.SetActive(false);
                }
            }
            else
            {
                workingView.SetActive(false);
            }

        }
        else
        {
            // An empty slot still shows the common frame.
            avatar.gameObject.SetActive(false);
            info.SetActive(false);
            empty.SetActive(true);

            rarelity.sprite = GameManager.instance.gameAtlas.GetSprite("ui_card_common_2");
            rarelity1.sprite = GameManager.instance.gameAtlas.GetSprite("ui_card_common_1");
        }
    }

    /// <summary>
    /// Returns the percent bonus for the manager's rarity and star count. Any pair not listed gives
    /// 0, e.g. RARE with 3 stars gives 35, COMMON with 3 stars gives 0.
    /// </summary>
    public int GetBonus()
    {
        if (data == null)
        {
            return 0;
        }
        int rs = 0;
        int star = data.manage;
        switch (data.type)
        {
            case ManagerData.TYPE.COMMON:
                if (star == 1)
                {
                    rs = 10;
                }
                if (star == 2)
                {
                    rs = 15;
                }
                break;
            case ManagerData.TYPE.RARE:
                if (star == 2)
                {
                    rs = 30;
                }
                if (star == 3)
                {
                    rs = 35;
                }
                if (star == 4)
                {
                    rs = 40;
                }
                break;
            case ManagerData.TYPE.EPIC:
                if (star == 4)
                {
                    rs = 50;
                }
                if (star == 5)
                {
                    rs = 75;
                }
                break;
        }
        return rs;
    }

    public void OnClick()
    {
        if (canClickDetail)
        {
            ExpeditionView.instance.popupManagerEx.Active(this);
            ObdetecControl.LogEvent("Select Maneger", "610008");
        }
        else if (canClickChose)
        {
            // This path reads data without a null check, so it expects Init to have been given a
            // manager.
            if (data.roomIndex >= 0)
            {
                // OnSelect runs only from the confirm callback; the cancel action is null.
                GameManager.instance.popupConfirm.Init("Warning", "This guardian is working at " + textWorking.text + ".\n Do you want to continue?", () =>
                {
                    OnSelect();
                }, null);
            }
            else
            {
                OnSelect();
            }
        }
    }
    private void OnSelect()
    {
        // Hands the manager to the expedition popup, then logs the add event.
        ExpeditionView.instance.popupManagerEx.OnSelectManager(data);
        ObdetecControl.LogEvent("Add Maneger", "610009");
    }
}
