/*
 * Shows one reward icon on an expedition card, either the sprite for its kind or an unknown
 * placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionReward : MonoBehaviour
{
    public Sprite[] listSpr;
    public Image icon;
    public GameObject unknown;

    public void Init(ExpeditionData.REWARD_TYPE pType, bool isShow = true)
    {
        if (isShow)
        {
            icon.gameObject.SetActive(true);
            unknown.SetActive(false);
            // listSpr follows REWARD_TYPE order (COIN 0, CASH 1, CARD 2, MEDAL 3), so it needs
            // four sprites.
            icon.sprite = listSpr[(int)pType];
            if (pType == ExpeditionData.REWARD_TYPE.CARD)
            {
                // Card art keeps its own size; other kinds are set to 70 by 70.
                icon.SetNativeSize();
            }
            else
            {
                icon.rectTransform.sizeDelta = new Vector2(70, 70);
            }
            transform.SetAsFirstSibling();
        }
        else
        {
            icon.gameObject.SetActive(false);
            unknown.SetActive(true);
        }
    }
}
