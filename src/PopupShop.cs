using UnityEngine;

/// <summary>
/// The shop (the CHEST tab's view): opens on the tab shopIndex names (0 chests, 1 cash, 2 coin),
/// then falls back to the first tab for the next opening.
/// </summary>
public class PopupShop : MonoBehaviour
{
    public static int shopIndex;
    public GameObject[] tabs;

    void OnEnable()
    {
        OnTabClick(shopIndex);
        shopIndex = 0;
    }

    /// <summary>A shortcut taken while the shop is open switches the tab too.</summary>
    void Update()
    {
        if (shopIndex != 0)
        {
            OnEnable();
        }
    }

    public void OnTabClick(int index)
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].SetActive(i == index);
        }
    }
}
