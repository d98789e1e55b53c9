using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day of the daily-reward calendar: claimed before today, highlighted today, plain after.
/// </summary>
public class DayItem : MonoBehaviour
{
    public int dayIndex;
    public Text textDay;
    public GameObject claimed;
    public GameObject today;

    public void Init(int pDayIndex, int currentDayIndex)
    {
        dayIndex = pDayIndex;
        textDay.text = CustomLocalization.Get("day").Replace("[VALUE]", dayIndex.ToString());
        claimed.SetActive(dayIndex < currentDayIndex);
        today.SetActive(dayIndex == currentDayIndex);
    }
}
