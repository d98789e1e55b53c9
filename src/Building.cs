using UnityEngine;

/// <summary>
/// A building on the map with its name label: Click selects it and shows its upgrade item, hiding
/// the one selected before.
/// </summary>
public class Building : MonoBehaviour
{
    public static Building current;
    public ResetSkillItem upgradeItem;
    public GameObject select;
    public BuildingText label;

    void Start()
    {
        label.Init(transform, ResetSkillItem.GetSkillName(upgradeItem.index));
    }

    public void Click()
    {
        if (current != null && current != this)
        {
            current.select.SetActive(false);
            current.upgradeItem.gameObject.SetActive(false);
        }
        current = this;
        select.SetActive(true);
        upgradeItem.gameObject.SetActive(true);
    }
}
