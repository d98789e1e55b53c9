/*
 * Lists the guardians available for an expedition slot and hands the chosen one back to the slot
 * button that opened the list. Active rebuilds the grid from pooled rows and skips any guardian
 * already held by a button in ExpeditionView.instance.detailView.listBt. It then sorts the shared
 * listManagerData and places rows by their positions in it. Update reapplies that placement every
 * frame, so rows follow later changes to the list order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class PopupManagerExpedition : MonoBehaviour
{

    public Transform grid;
    public Text textSort;
    /// <summary>
    /// Holds the rows spawned by the last Active, matching the grid's children.
    /// </summary>
    private List<BtManagerExpedition> listManager;
    private DataValue data;
    BtManagerExpedition controller;
    /// <summary>
    /// Kept between openings, so the list reopens with the last chosen sort.
    /// </summary>
    private DataValue.SORT_TYPE sortType = DataValue.SORT_TYPE.RARE;

    public void Active(BtManagerExpedition selectObj)
    {
        controller = selectObj;
        
        if (listManager == null)
        {
            listManager = new List<BtManagerExpedition>();
        }
        else
        {
            listManager.Clear();
        }

        for (int i = 0; i < grid.childCount; i++)
        {
            MyPool.DespawnObj("UI", grid.GetChild(i));
        }

        data = GameData.GetInstance().listManagerData;

        for (int i = 0; i < data.listManager.Count; i++)
        {
            bool isSent = false;
            // A guardian counts as sent when any slot button's data is the same ManagerData
            // object.
            for (int j = 0; j < ExpeditionView.instance.detailView.listBt.Length; j++)
            {
                if (ExpeditionView.instance.detailView.listBt[j].data == data.listManager[i])
                {
                    isSent = true;
                    break;
                }
            }

            if (isSent)
            {
                continue;
            }

            Transform it = MyPool.SpawnObj("UI", "ManagerExpedition", grid);
            it.localPosition = Vector3.zero;
            it.localScale = Vector3.one;
            BtManagerExpedition itScript = it.GetComponent<BtManagerExpedition>();
            itScript.Init(data.listManager[i], false, true);
            listManager.Add(itScript);
        }

        textSort.text = CustomLocalization.Get("sort_" + sortType.ToString());
        Sort();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills the slot that opened the list, recalculates the expedition bonus, then closes.
    /// </summary>
    public void OnSelectManager(ManagerData pData)
    {
        if (controller != null)
        {
            controller.Init(pData, true, false);
        }
        ExpeditionView.instance.detailView.OnChangeBonus();
        gameObject.SetActive(false);
    }
    void Sort()
    {
        data = GameData.GetInstance().listManagerData;

        // Sort runs on the DataValue object shared through GameData, and the rows are then placed
        // from data.listManager.
        data.Sort(sortType);

        for (int i = 0; i < listManager.Count; i++)
        {
            // Display order is the reverse of listManagerData after sorting, among the listed rows
            // only: the listed guardian last in listManagerData gets sibling 0.
            int index = RowIndex(listManager[i].data);

            listManager[i].transform.SetSiblingIndex(index);
        }
    }

    /// <summary>How many listed rows hold a guardian after pData in listManagerData.</summary>
    int RowIndex(ManagerData pData)
    {
        // With rows holding guardians at list positions 2, 5 and 7, the one at 5 has one row after
        // it and gets index 1. Each call does one IndexOf per row.
        int index = 0;
        int dataIndex = data.listManager.IndexOf(pData);
        for (int i = 0; i < listManager.Count; i++)
        {
            if (data.listManager.IndexOf(listManager[i].data) > dataIndex)
            {
                index++;
            }
        }
        return index;
    }

    /// <summary>
    /// Checks every row each frame and moves only those out of place. Because each RowIndex call
    /// scans all rows, the cost grows with the square of the row count.
    /// </summary>
    private void Update()
    {
        for (int i = 0; i < listManager.Count; i++)
        {
            int index = RowIndex(listManager[i].data);

            if (listManager[i].transform.GetSiblingIndex() != index)
                listManager[i].transform.SetSiblingIndex(index);
        }
    }

    /// <summary>
    /// Renames each row to its two-digit list position and sets its sibling to that position in
    /// ascending order, one row per 0.01 seconds.
    /// </summary>
    IEnumerator SortingProgess()
    {
        DataValue data = GameData.GetInstance().listManagerData;

        for (int i = 0; i < listManager.Count; i++)
        {
            int index = data.listManager.IndexOf(listManager[i].data);
            listManager[i].name = index.ToString("00");

            listManager[i].transform.SetSiblingIndex(index);
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void OnSort()
    {
        // Steps to the next sort type; reaching MAX wraps the cycle back to LEVEL.
        sortType = sortType + 1;
        if (sortType == DataValue.SORT_TYPE.MAX)
        {
            sortType = DataValue.SORT_TYPE.LEVEL;
        }
        Sort();
        textSort.text = CustomLocalization.Get("sort_" + sortType.ToString());
    }

    /// <summary>
    /// Only hides the popup; the rows stay spawned until the next Active despawns them.
    /// </summary>
    public void Deactive()
    {
        gameObject.SetActive(false);

    }
}
