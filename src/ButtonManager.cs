/*
 * Fills one guardian card from a ManagerData. Init stores the data and the click flag, sets the
 * avatar, name, star strip and both rarity sprites, then calls UpdateStatus. UpdateStatus sets the
 * level and the working place, and can be called again on its own when either changes.
 * OnClickDetail hands the stored data and GameManager's roomIDAssign to the detail popup, but only
 * when the card was built clickable.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guardian card ("ManagerPrefab"): name, level, stars, rarity and the cell it works in. A
/// clickable card opens the detail popup for the room being assigned (or none).
/// </summary>
public class ButtonManager : MonoBehaviour
{
    public Text textName;
    public Text textLevel;
    public Text textWorking;
    public RectTransform starPoints;
    public Image rarelity;
    public Image rarelity1;
    public AvatarGen avatar;
    private ManagerData data;
    private bool canClick;

    public ManagerData Data
    {
        get { return data; }
    }

    public void Init(ManagerData pData, bool pCanClick)
    {
        data = pData;
        canClick = pCanClick;
        avatar.Init(data);
        textName.text = data.name;
        // Each star adds 21 units of width to the star strip, so manage 3 gives a 63 by 23 strip.
        starPoints.sizeDelta = new Vector2(data.manage * 21, 23);
        string name = data.type == ManagerData.TYPE.EPIC ? "ui_card_epic"
            : data.type == ManagerData.TYPE.RARE ? "ui_card_rare" : "ui_card_common";
        rarelity.sprite = GameManager.instance.gameAtlas.GetSprite(name + "_2");
        rarelity1.sprite = GameManager.instance.gameAtlas.GetSprite(name + "_1");
        UpdateStatus();
    }

    public void UpdateStatus()
    {
        textLevel.text = "Lv." + data.level;
        textWorking.text = string.Empty;
        // Scans the mines from last to first and stops at the first whose start room is not above
        // roomIndex; a negative roomIndex skips the loop and leaves the text empty. Example:
        // roomIndex 20 stops at i = 1 (start 16) and shows "Mine 2 - Cell 5".
        for (int i = Constant.START_ROOM.Length - 1; i >= 0 && data.roomIndex >= 0; i--)
        {
            if (data.roomIndex >= Constant.START_ROOM[i])
            {
                textWorking.text = "Mine " + (i + 1) + " - Cell " + (data.roomIndex - Constant.START_ROOM[i] + 1);
                break;
            }
        }
    }

    public void OnClickDetail()
    {
        if (canClick)
        {
            GameManager.instance.popupManagerDetail.Init(data, GameManager.instance.roomIDAssign);
        }
    }
}
