/*
 * Handles a shop button tap. Chest packs skip the store and open PopupChestInfo with a price from
 * a fixed table. Other packs record themselves as the pending purchase, subscribe to IAPManager's
 * success event and start a store purchase. The handler then grants the reward, reports the item
 * to IAPManager and opens the completion popup.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// A shop offer. Chest packs open PopupChestInfo (it handles the price or the store); the other
/// packs are bought in the store under the product id "dog_pack", "start_pack", ... and granted
/// once paid, by the offer last tapped only.
/// </summary>
public class ShopItem : MonoBehaviour
{
    public enum ItemType
    {
        DOG_PACK, START_PACK, ADVANCE_PACK, GIRL_PACK1, GIRL_PACK2, GIRL_PACK3, AUTO_PACK,
        /// <summary>
        /// Chest values start at 9, so OnClick's type - 9 indexes the price table: CHEST_PACK2
        /// gives index 1 and a price of 300.
        /// </summary>
        CHEST_PACK1 = 9, CHEST_PACK2 = 10, CHEST_PACK3 = 11
    }

    public ItemType type;
    public PopupChestInfo popupChestInfo;
    private static readonly int[] CHEST_PRICE = { 100, 300, 0 };
    private static ShopItem buying;

    public string ProductId
    {
        // The enum name in lower case, e.g. GIRL_PACK2 becomes "girl_pack2".
        get { return type.ToString().ToLower(); }
    }

    public void OnClick()
    {
        if (type >= ItemType.CHEST_PACK1)
        {
            popupChestInfo.Init(type, CHEST_PRICE[(int)type - 9]);
            return;
        }
        buying = this;
        // Removing first keeps repeated taps from subscribing the same handler twice.
        IAPManager._OnPurchaseSuccessed -= OnPurchased;
        IAPManager._OnPurchaseSuccessed += OnPurchased;
        IAPManager.Instance.BuyProduct(ProductId);
    }

    void OnPurchased(Product product)
    {
        // Handlers left subscribed by earlier taps return here, since buying points to the last
        // tapped item.
        if (buying != this || product.definition.id != ProductId)
        {
            return;
        }
        IAPManager._OnPurchaseSuccessed -= OnPurchased;
        switch (type)
        {
            case ItemType.DOG_PACK:
                BoostManager._instance.AddBoost(BoostManager.BoostType.DOG);
                break;
            case ItemType.AUTO_PACK:
                GameManager.instance.gunPackLevel = Mathf.Min(3, GameManager.instance.gunPackLevel + 1);
                GameManager.instance.isAutoPack = true;
                break;
            case ItemType.START_PACK:
                GameData.GetInstance().AddaManager(new ManagerData("Captain"));
                break;
            case ItemType.ADVANCE_PACK:
                GameData.GetInstance().AddaManager(new ManagerData("Thunder"));
                break;
            default:
                // GIRL_PACK1 to GIRL_PACK3 map to "girl1" to "girl3".
                GameData.GetInstance().AddaManager(new ManagerData("girl" + (type - ItemType.GIRL_PACK1 + 1)));
                break;
        }
        IAPManager.Instance.AddIAPItem();
        GameManager.instance.popupPurchaseComplete.Init(type);
    }
}
