/*
 * Lists the player's managers as pooled buttons in a grid, with a used/max slot counter and a sort
 * order that cycles. Active rebuilds the buttons from GameData's listManagerData and must run
 * before Update, Sort or ResetSlot, because they read listManager and data. Sorting reorders the
 * shared data list, and each frame Update moves any button whose sibling position no longer
 * matches its manager's place in that list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{
    public Transform grid;
    public Text textSort, totalCount;

    List<ButtonManager> listManager;
    DataValue data;

    DataValue.SORT_TYPE sortType = DataValue.SORT_TYPE.RARE;

    public void Active(int roomIDAssign = -1)
    {
        GameManager.instance.roomIDAssign = roomIDAssign;
        if (listManager == null)
        {
            listManager = new List<ButtonManager>();
        }
        else
        {
            listManager.Clear();
        }

        // Returns the buttons from the previous opening to the pool before new ones are spawned,
        // so they aren't duplicated.
        for(int i=0; i < grid.childCount; i++)
        {
            MyPool.DespawnObj("UI", grid.GetChild(i));
        }

        data = GameData.GetInstance().listManagerData;

        int maxCount = GetMaxManagerSlot();
        totalCount.text = data.listManager.Count + "/" + maxCount;

        for(int i=0; i < data.listManager.Count; i++)
        {
            Transform button = MyPool.SpawnObj("UI", "ManagerPrefab", grid);
            // Pooled objects can keep an old position and scale, so both are reset.
            button.localPosition = Vector3.zero;
            button.localScale = Vector3.one;

            ButtonManager buttonTmp = button.GetComponent<ButtonManager>();
            buttonTmp.Init(data.listManager[i], true);

            listManager.Add(buttonTmp);
        }

        textSort.text = CustomLocalization.Get("sort_" + sortType.ToString());
        Sort();

        this.gameObject.SetActive(true);
    }

    public static int GetMaxManagerSlot() {
        int bonusSlot = Constant.GetIntPref("bonus_slot", 0);
        int freeSlot = Constant.GetIntPref("free_slot", 0);
        int buySlot = Constant.GetIntPref("buy_slot", 0);

        // There are ten base slots, plus one per free or bonus slot and five per bought slot. Free
        // 2, buy 1 and bonus 3 give 20.
        int maxCount = 10 + freeSlot + buySlot * 5 + bonusSlot;

        return maxCount;
    }

    private void Sort()
    {
        data = GameData.GetInstance().listManagerData;

        data.Sort(sortType);

        for (int i = 0; i< listManager.Count; i++)
        {
            // Grid order is the reverse of the list. With 4 managers, the one at list index 0
            // takes sibling index 3, so it is shown last.
            int index = data.listManager.Count - 1 - data.listManager.IndexOf(listManager[i].Data);
            listManager[i].transform.SetSiblingIndex(index);
        }
    }

    void Update()
    {
        for (int i = 0; i < listManager.Count; i++)
        {
            int index = data.listManager.Count - 1 - data.listManager.IndexOf(listManager[i].Data);
            if(listManager[i].transform.GetSiblingIndex() != index)
            {
                listManager[i].transform.SetSiblingIndex(index);
            }
        }
    }

    IEnumerator SortingProgess()
    {
        DataValue data = GameData.GetInstance().listManagerData;

        for (int i = 0; i < listManager.Count; i++)
        {
            // Places the buttons in forward list order, one every 0.01 s, and names each with its
            // two-digit position.
            int index = data.listManager.IndexOf(listManager[i].Data);
            listManager[i].name = index.ToString("00");
            listManager[i].transform.SetSiblingIndex(index);
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void OnSort()
    {
        sortType = (DataValue.SORT_TYPE)(sortType + 1);

        // After the value before MAX, the cycle wraps to LEVEL.
        if (sortType == DataValue.SORT_TYPE.MAX)
        {
            sortType = DataValue.SORT_TYPE.LEVEL;
        }


        Sort();
        textSort.text = CustomLocalization.Get("sort_" + sortType.ToString());
    }

    public void Deactive()
    {
        this.gameObject.SetActive(false);
    }

    public void OnMoreSlot()
    {
        GameManager.instance.popupMoreSlot.OnActive();
    }

    public void ResetSlot() {
        int maxCount = GetMaxManagerSlot();
        totalCount.text = data.listManager.Count + "/" + maxCount;
    }
}
