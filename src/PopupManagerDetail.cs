/*
 * Shows a detail popup for one guardian (a ManagerData). Init fills the stats, skill icons, level
 * bar, rarity titles and mine position, spawns a pooled model under detail, picks which action
 * buttons show, logs a view and registers the popup with GameManager. Init must run first, because
 * Assign, OnFired, Fired and LogGuardianInfo all read the data and roomID it stores. Assign either
 * moves the guardian into GameManager.instance.roomIDAssign or, when it already sits there, takes
 * it out. Firing goes through popupConfirm, which calls back into Fired or OnCancel.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PopupManagerDetail : MonoBehaviour
{
    public Text textName;
    public Text textHp;
    public Text textControl;
    public Text textAbility;
    public Text textAbility1;
    public Text textLevel;
    public Text textType;
    public Text textMaxLv;
    public Text textPosition;
    public Image levelBar;
    public Image imgRarelity;
    public Image imgRarelity1;
    public Image skillIcon1;
    public Image skillIcon2;
    public RectTransform managePoints;
    public GameObject btAssign;
    public GameObject btFire;
    public GameObject btRemove;
    public GameObject detail;
    public GameObject btBack;
    public GameObject congrat;

    private Transform modelChange;
    private int roomID;
    private ManagerData data;

    /// <summary>
    /// Init resets this to true and clears it only when the guardian already occupies the room
    /// being assigned. In that case Assign acts as a remove.
    /// </summary>
    bool isAssign = true;
    /// <summary>
    /// RoomID -1 shows only Fire; any other value shows Assign and Remove instead. isReview hides
    /// all three and moves Back to x 0. The roomIndex check further down can still change which of
    /// Remove and Assign is visible.
    /// </summary>
    public void Init(ManagerData aData, int RoomID = -1, bool isReview = false, bool congrate = false)
    {
        congrat.SetActive(congrate);
        SoundManager.PlaySound("popup");
        data = aData;

        textName.text = data.name;
        textHp.text = data.GetHealth().ToString();
        // The "N0" format gives group separators and no decimals.
        textControl.text = data.GetControl().ToString("N0");
        if (data.abilityType == ManagerData.TYPE_ABILITY.NONE)
            skillIcon1.gameObject.SetActive(false);
        else
        {
            skillIcon1.gameObject.SetActive(true);
            // iconSkill is indexed by the enum's integer value, so its order has to match
            // TYPE_ABILITY.
            skillIcon1.sprite = GameManager.instance.iconSkill[(int)data.abilityType];
        }

        if (data.abilityType1 == ManagerData.TYPE_ABILITY.NONE)
            skillIcon2.gameObject.SetActive(false);
        else
        {
            skillIcon2.gameObject.SetActive(true);
            skillIcon2.sprite = GameManager.instance.iconSkill[(int)data.abilityType1];
        }

        textAbility.text = data.GetAbilityDes(data.abilityType, data.abilityRate);
        textAbility1.text = data.GetAbilityDes(data.abilityType1, data.abilityRate1);
        textLevel.text = "Lv." + data.level;
        textMaxLv.text = CustomLocalization.Get("manager_maxlevel") + data.GetMaxLevel();
        // exp is read against the exp needed for the next level, e.g. exp 26 of 52 gives a bar fill of 0.5.
        levelBar.fillAmount = data.exp / data.expMax;

        roomID = RoomID;

        if (isReview)
        {
            btAssign.SetActive(false);
            btFire.SetActive(false);
            btRemove.SetActive(false);
            btBack.transform.localPosition = new Vector3(0, -205f, 0);
        }
        else
        {
            btFire.SetActive(roomID == -1);
            btAssign.SetActive(roomID != -1);
            btRemove.SetActive(roomID != -1);
            btBack.transform.localPosition = new Vector3(-90, -205f, 0f);
        }
            

        gameObject.SetActive(true);

        textType.text = CustomLocalization.Get(data.type.ToString());
        // The model from an earlier Init goes back to the pool first, so reopening the popup does
        // not stack models under detail.
        if (modelChange != null)
        {
            MyPool.DespawnObj("GamePool", modelChange.transform);
        }

        // The name tests run in order and the first match wins, so a name containing both
        // "Captain" and "Santa" gets ModelCaptain. Each branch resets the pooled model's local
        // transform, because a reused object keeps its old values.
        if (aData.name.Contains("Captain"))
        {
            modelChange = MyPool.SpawnObj("GamePool", "ModelCaptain", detail.transform);
            modelChange.localPosition = Vector3.zero;
            modelChange.localScale = Vector3.one;
            modelChange.localEulerAngles = Vector3.zero;
            // Putting the mesh on the "UI" sorting layer at order 6 lets it be sorted against the
            // popup's UI rather than the default layer.
            modelChange.GetComponent<MeshRenderer>().sortingLayerName = "UI";
            modelChange.GetComponent<MeshRenderer>().sortingOrder = 6;
        }
        else if (aData.name.Contains("Thunder"))
        {
            modelChange = MyPool.SpawnObj("GamePool", "ModelThunder", detail.transform);
            modelChange.localPosition = Vector3.zero;
            modelChange.localScale = Vector3.one;
            modelChange.localEulerAngles = Vector3.zero;
            modelChange.GetComponent<MeshRenderer>().sortingLayerName = "UI";
            modelChange.GetComponent<MeshRenderer>().sortingOrder = 6;
        }
        else if (aData.name.Contains("Santa"))
        {
            modelChange = MyPool.SpawnObj("GamePool", "ModelSanta", detail.transform);
            modelChange.localPosition = Vector3.zero;
            modelChange.localScale = Vector3.one;
            modelChange.localEulerAngles = Vector3.zero;
            modelChange.GetComponent<MeshRenderer>().sortingLayerName = "UI";
            modelChange.GetComponent<MeshRenderer>().sortingOrder = 6;
        }
        else if (aData.name.Contains("girl1") || aData.name.Contains("Jennifer"))
        {
            modelChange = MyPool.SpawnObj("GamePool", "ModelGirl1", detail.transform);
            modelChange.localPosition = Vector3.zero;
            // The three girl models are spawned at 0.4 scale; every other model uses scale 1.
            modelChange.localScale = Vector3.one * 0.4f;
            modelChange.localEulerAngles = Vector3.zero;
            modelChange.GetComponent<MeshRenderer>().sortingLayerName = "UI";
            modelChange.GetComponent<MeshRenderer>().sortingOrder = 6;
        }
        else if (aData.name.Contains("girl2") || aData.name.Contains("Scarlett"))
        {
            modelChange = MyPool.SpawnObj("GamePool", "ModelGirl2", detail.transform);
            modelChange.localPosition = Vector3.zero;
            modelChange.localScale = Vector3.one * 0.4f;
            modelChange.localEulerAngles = Vector3.zero;
            modelChange.GetComponent<MeshRenderer>().sortingLayerName = "UI";
            modelChange.GetComponent<MeshRenderer>().sortingOrder = 6;
        }
        else if (aData.name.Contains("girl3") || aData.name.Contains("Valentine"))
        {
            modelChange = MyPool.SpawnObj("GamePool", "ModelGirl3", detail.transform);
            modelChange.localPosition = Vector3.zero;
            modelChange.localScale = Vector3.one * 0.4f;
            modelChange.localEulerAngles = Vector3.zero;
            modelChange.GetComponent<MeshRenderer>().sortingLayerName = "UI";
            modelChange.GetComponent<MeshRenderer>().sortingOrder = 6;
        }
        else
        {
            // Names that match none of the special models fall back by rarity. COMMON gets
            // ModelCommon set up through InitCommon, and every other type gets ModelNormal set up
            // through Init.
            if (aData.type == ManagerData.TYPE.COMMON)
            {
                modelChange = MyPool.SpawnObj("GamePool", "ModelCommon", detail.transform);
                modelChange.localPosition = Vector3.zero;
                modelChange.localScale = Vector3.one;
                modelChange.localEulerAngles = Vector3.zero;
                modelChange.GetComponent<MeshRenderer>().sortingLayerName = "UI";
                modelChange.GetComponent<MeshRenderer>().sortingOrder = 6;
                modelChange.GetComponent<SpineAttackmentChange>().InitCommon(aData);
            }
            else
            {
                modelChange = MyPool.SpawnObj("GamePool", "ModelNormal", detail.transform);
                modelChange.localPosition = Vector3.zero;
                modelChange.localScale = Vector3.one;
                modelChange.localEulerAngles = Vector3.zero;
                modelChange.GetComponent<MeshRenderer>().sortingLayerName = "UI";
                modelChange.GetComponent<MeshRenderer>().sortingOrder = 6;
                modelChange.GetComponent<SpineAttackmentChange>().Init(aData);
            }
        }

        isAssign = true;
        // A negative roomIndex means the guardian holds no room, so Remove is hidden and the
        // position reads "Empty".
        if (data.roomIndex >= 0)
        {  
            // Only when the guardian already sits in the room being assigned, outside review, does
            // the popup switch to remove mode. In every other assigned case Remove is hidden, even
            // when RoomID is not -1.
            if (data.roomIndex == GameManager.instance.roomIDAssign && !isReview)
            {
                isAssign = false;
                btRemove.SetActive(true);
                btAssign.SetActive(false);
            }
            else
            {
                btRemove.SetActive(false);
            }  


            int cell = 0;
            int area = 0;
            // START_ROOM is scanned from its end, and the first start value not above roomIndex
            // gives a 1-based mine number and a 1-based cell. With starts {0, 10, 20} and
            // roomIndex 13, i = 1 matches, so the text reads mine 2, cell 4. If no start matches,
            // both numbers stay 0.
            for (int i = Constant.START_ROOM.Length - 1; i >= 0; i --)
            {
                if (data.roomIndex >= Constant.START_ROOM[i])
                {
                    area = i + 1;
                    cell = data.roomIndex - Constant.START_ROOM[i] + 1;
                    break;
                }
            }

            textPosition.text = CustomLocalization.Get("mine") + " " + area + " - "  + CustomLocalization.Get("cell") +  " " + cell;
        }
        else
        {
            btRemove.SetActive(false);
            textPosition.text = "Empty";
        }

        // Each manage point adds 21 units of width at a fixed height of 23, so manage 3 gives a 63
        // by 23 bar.
        managePoints.sizeDelta = new Vector2(21 * aData.manage, 23);

        // RARE and EPIC replace the common title; any other type keeps the common one. Both rarity
        // images get the same sprite.
        string spriteName = "ui_title_common";

        if (data.type == ManagerData.TYPE.RARE)
        {
            spriteName = "ui_title_rare";
        }
        else if (data.type == ManagerData.TYPE.EPIC)
        {
            spriteName = "ui_title_epic";
        }

        Sprite spriteTitle = GameManager.instance.gameAtlas.GetSprite(spriteName);
        imgRarelity.sprite = spriteTitle;
        imgRarelity1.sprite = spriteTitle;

        // A "view" event is logged on every Init, including review and congratulation openings.
        LogGuardianInfo("view");

        // SetPopup registers the popup with GameManager; Deactive undoes this with RemovePopup.
        GameManager.instance.SetPopup(this.gameObject);
    }

    public void Assign()
    {
        // Remove path: the room's listeners are told first, then the guardian is unassigned,
        // saved, closed and the chooser refreshed. No "assign" event is logged on this path.
        if (!isAssign)
        {
            GameManager.OnRemoveManager(data.roomIndex);
            data.roomIndex = -1;
            GameData.GetInstance().SaveManager();
            Deactive();
            GameManager.instance.popupChoseManager.UpdateInfo();
            return;
        }

        // A guardian moving from another room is first removed from it, so the old room's
        // listeners see it leave before OnChangeManager reports the new roomIndex.
        if (data.roomIndex >= 0 && GameManager.OnRemoveManager != null)
        {
            GameManager.OnRemoveManager(data.roomIndex);
        }
        data.lastRoomIndex = -1;
        data.roomIndex = GameManager.instance.roomIDAssign;

        if (GameManager.OnChangeManager != null)
        {
            GameManager.OnChangeManager(data);
        }
        GameManager.instance.popupChoseManager.UpdateInfo();
        GameData.GetInstance().SaveManager();
        Deactive();  		
		
        // This runs after roomIndex is set, so the event's "assign" value is the target room.
        LogGuardianInfo("assign");
    }
	
    /// <summary>
    /// Sends two Firebase events: "guardian" with the guardian's stats and the action, and
    /// "seasion_action" with the screen. The screen is "mine" when Init got a RoomID other than -1
    /// and "manager" otherwise. first_seasion is 1 while Splash.session is below 2, else 0.
    /// </summary>
    public void LogGuardianInfo(string action_type)
    {
        Parameter[] parameters = {
                new Parameter("type", data.type.ToString()),
                new Parameter("level", (long)data.level),
                new Parameter("star", (long)data.manage),
                new Parameter("assign", (long)data.roomIndex),
                new Parameter("action_type", action_type),
                new Parameter("skill01", data.abilityType.ToString()),
                new Parameter("skill02", data.abilityType1.ToString())
            };
        Constant.LogFirebaseEvent("guardian", parameters);

        Parameter[] newPa = {
            new Parameter("screen", roomID != -1 ? "mine" : "manager"),
            new Parameter("ui", "manager_detail"),
            new Parameter("first_seasion", (long)(Splash.session < 2 ? 1 : 0))
        };
        Constant.LogFirebaseEvent("seasion_action", newPa);
    }

    public void Deactive()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(this.gameObject);
    }

    /// <summary>
    /// Hides this popup before the confirmation opens. Confirming runs Fired and cancelling runs
    /// OnCancel.
    /// </summary>
    public void OnFired()
    {
        Deactive();

         GameManager.instance.popupConfirm.Init("Fire Guardian", "Do you want to fire " + data.name + "\nYou can't get back this action.",
             new System.Action(Fired), new System.Action(OnCancel));
    }

    /// <summary>
    /// Only reactivates the object; the fields Init filled are still in place.
    /// </summary>
    void OnCancel()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Listeners hear about the room before the guardian is removed from GameData. The guardian
    /// list is then reopened with -1 and this popup closed.
    /// </summary>
    void Fired()
    {
        if (GameManager.OnRemoveManager != null)
        {
            GameManager.OnRemoveManager(data.roomIndex);
        }
        GameData.GetInstance().RemoveaManager(data);
        GameManager.instance.popupManager.Active(-1);
        Deactive();
    }
}
