/*
 * Lets the player assign a manager to one room. Active stores the room controller, records its
 * index on the game manager, rebuilds the pooled grid of manager buttons from the shared manager
 * list, fills in the room panel and registers the popup. The grid follows the shared list in
 * reverse order. Sort reorders the list and sets sibling indexes once, and Update resets them
 * every frame so the grid keeps up with any later change to the list order. RemoveManager and
 * UpdateInfo refresh the room panel and every button after a change.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PopupChoseManager : MonoBehaviour
{
    public Transform grid;
    public Text textSort;

    private List<ButtonManager> listManager;
    public Text textRoomName;
    public Text textValue;
    public Text textUpgrade;
    public Text textHp;
    public Text textControl;
    public GameObject ability1;
    public GameObject ability2;

    public GameObject btRight;
    public GameObject btLeft;
    public GameObject btEmpty;
    public GameObject btRemove;

    public Image imgAbility1;
    public Image imgAbility2;
    public Image processValue;
    public Image processUpgrade;
    public Image skill1;
    public Image skill2;
    public ButtonManager btManager;
    public Transform managerPoint;

    /// <summary>
    /// The room whose info is shown. Active sets it, and InitRoomInfo and RemoveManager need it.
    /// </summary>
    private RoomController controller;

    private DataValue.SORT_TYPE sortType = DataValue.SORT_TYPE.RARE;
    private DataValue data;

    public void Active(RoomController pController)
    {
        SoundManager.PlaySound("popup");
        controller = pController;
        GameManager.instance.roomIDAssign = controller.index;
        InitListManager();
        InitRoomInfo();
        gameObject.SetActive(true);

        Parameter[] paramter = new Parameter[] {
            new Parameter( "screen", "mine" ),
            new Parameter( "ui", "chose_manager" ),
            new Parameter( "first_seasion", Splash.session < 2 ? 1 : 0 ),
        };
        Constant.LogFirebaseEvent("seasion_action", paramter);

        GameManager.instance.SetPopup(gameObject);
    }

    public void OnClickManagerTut()
    {
        // Guards the tutorial click against an empty list; it opens the first button in build
        // order.
        if (listManager.Count > 0)
        {
            listManager[0].OnClickDetail();
        }
    }
    
    public void UpdateInfo()
    {
        InitRoomInfo();
        for (int i = 0; i < listManager.Count; i++)
        {
            listManager[i].UpdateStatus();
        }
    }

    public void InitListManager()
    {
        if (listManager == null)
        {
            listManager = new List<ButtonManager>();
        }
        else
        {
            listManager.Clear();
        }

        // Returns every current button to the UI pool before spawning new ones, so the grid is
        // rebuilt rather than added to.
        for (int i = 0; i < grid.childCount; i++)
        {
            MyPool.DespawnObj("UI", grid.GetChild(i));
        }

        data = GameData.GetInstance().listManagerData;
        for (int i = 0; i < data.listManager.Count; i++)
        {
            // Resets local position and scale, since pooled objects may keep values from earlier
            // use.
            Transform buttonManager = MyPool.SpawnObj("UI", "ManagerPrefab", grid);
            buttonManager.localPosition = Vector3.zero;
            buttonManager.localScale = Vector3.one;
            var button = buttonManager.GetComponent<ButtonManager>();
            button.Init(data.listManager[i], true);
            listManager.Add(button);
        }

        // The label comes from the sort type name, so each type needs a matching sort_
        // localization key.
        textSort.text = CustomLocalization.Get("sort_" + sortType.ToString());
        Sort();
    }

    public void InitRoomInfo()
    {
        int start = 0;
        int ord = 0;
        // Scans from the last start index downward and takes the first one not above the room
        // index, giving a 1-based section and position. If START_ROOM were {0, 5, 10}, room 7
        // stops at i = 1 and shows Cell 2-3. An index below every entry leaves Cell 0-0.
        for (int i = Constant.START_ROOM.Length - 1; i >= 0; i--)
        {
            if (controller.index >= Constant.START_ROOM[i])
            {
                ord = i + 1;
                start = controller.index - Constant.START_ROOM[i] + 1;
                break;
            }
        }

        textRoomName.text = "Cell " + ord + "-" + start;

        // Copies the room's own UI values only when it has one; otherwise the previous texts stay.
        if (controller.roomUI != null)
        {
            textValue.text = controller.roomUI.textCoinValue.text;
            textUpgrade.text = controller.roomUI.textUpgradeProcess.text;
            processUpgrade.fillAmount = controller.roomUI.processUpgrade.fillAmount;
            processValue.fillAmount = controller.roomUI.processCoin.fillAmount;
        }

        ManagerData managerData = controller.GetManagerData;
        if (managerData != null)
        {
            textHp.text = managerData.GetHealth().ToString();
            textControl.text = managerData.GetControl().ToString();
            ability1.SetActive(managerData.abilityType != ManagerData.TYPE_ABILITY.NONE);
            ability2.SetActive(managerData.abilityType1 != ManagerData.TYPE_ABILITY.NONE);

            if (managerData.abilityType == ManagerData.TYPE_ABILITY.NONE)
            {
                skill1.gameObject.SetActive(false);
            }
            else
            {
                skill1.gameObject.SetActive(true);
                // Icons are indexed by the ability enum value, so iconSkill must follow that
                // enum's order.
                skill1.sprite = GameManager.instance.iconSkill[(int) managerData.abilityType];
            }

            if (managerData.abilityType1 == ManagerData.TYPE_ABILITY.NONE)
            {
                skill2.gameObject.SetActive(false);
            }
            else
            {
                skill2.gameObject.SetActive(true);
                skill2.sprite = GameManager.instance.iconSkill[(int) managerData.abilityType1];
            }

            btEmpty.SetActive(false);
            btManager.gameObject.SetActive(true);
            btManager.Init(managerData, true);
            btRemove.SetActive(true);
        }
        else
        {
            textHp.text = "0";
            textControl.text = "0";
            ability1.SetActive(false);
            ability2.SetActive(false);
            btEmpty.SetActive(true);
            btManager.gameObject.SetActive(false);
            btRemove.SetActive(false);
        }
    }

    private void OnRemoveManager()
    {
    }

    public void RemoveManager()
    {
        ManagerData managerData = controller.GetManagerData;
        if (managerData != null)
        {
            // Listeners receive the old room index, so the event must fire before roomIndex is
            // reset to -1.
            GameManager.OnRemoveManager.Invoke(managerData.roomIndex);
            managerData.roomIndex = -1;
            UpdateInfo();
        }
    }


    void Update()
    {
        for (int i = 0; i < listManager.Count; i++)
        {
            // Data index 0 goes last: with five managers, index 0 maps to sibling 4 and index 4 to
            // sibling 0.
            int siblingIndex = data.listManager.Count - data.listManager.IndexOf(listManager[i].Data) - 1;
            if (listManager[i].transform.GetSiblingIndex() != siblingIndex)
            {
                listManager[i].transform.SetSiblingIndex(siblingIndex);
            }
        }
    }

    private void Sort()
    {
        data = GameData.GetInstance().listManagerData;
        data.Sort(sortType);
        for (int i = 0; i < listManager.Count; i++)
        {
            listManager[i].transform.SetSiblingIndex(listManager.Count - data.listManager.IndexOf(listManager[i].Data) - 1);
        }
    }


    public void OnSort()
    {
        // Cycles through the sort types; MAX only marks the end and is never used as a sort.
        sortType = (DataValue.SORT_TYPE) ((int) sortType + 1);
        if (sortType == DataValue.SORT_TYPE.MAX)
        {
            sortType = DataValue.SORT_TYPE.LEVEL;
        }

        Sort();
        textSort.text = CustomLocalization.Get("sort_" + sortType.ToString());
    }

    public void Deactive()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }
}
