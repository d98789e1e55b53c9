using System.Collections.Generic;
using UnityEngine;

/// <summary>One mine: its rooms (global indexes from Constant.START_ROOM) and the room in view.</summary>
public class Mine : MonoBehaviour
{
    public int mineIndex;
    public List<RoomController> listRoom;
    public int focusRoom;

    /// <summary>Numbers the rooms; rooms beyond the mine's count are switched off and dropped.</summary>
    public void Setup(int index)
    {
        mineIndex = index;
        int count = Constant.GetRoomCount(index);
        while (listRoom.Count > count)
        {
            listRoom[count].gameObject.SetActive(false);
            listRoom.RemoveAt(count);
        }
        for (int i = 0; i < listRoom.Count; i++)
        {
            listRoom[i].Setup(Constant.START_ROOM[index] + i);
        }
    }

    /// <summary>Brings this mine on screen with that room (local index) in view.</summary>
    public void MoveToRoomIndex(int localRoomIndex)
    {
        if (GameManager.CurrentMineIndex != mineIndex)
        {
            GameManager.instance.OnChangeMine(mineIndex);
        }
        focusRoom = Mathf.Clamp(localRoomIndex, 0, listRoom.Count - 1);
    }

    public double GetCurrentIncome()
    {
        double sum = 0;
        foreach (RoomController room in listRoom)
        {
            sum += room.GetCurrentProduction();
        }
        return sum;
    }

    /// <summary>Coins per second while away: production without timed boosts.</summary>
    public double GetVangPerSecondOffline()
    {
        double sum = 0;
        foreach (RoomController room in listRoom)
        {
            sum += room.GetBaseProduction();
        }
        return sum;
    }
}
