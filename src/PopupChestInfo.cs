/*
 * Shows the details of one of three chest packs and sells it. Init fills in names, counts, icons
 * and a gold reward based on the current income, grays the buy button when coins fall short, and
 * registers the popup. OnBuy sells the two cheaper packs for coins and opens the chest popup at
 * once. The third pack goes through in-app purchase, so its chest opens only when the purchase
 * event for its product arrives while this popup is enabled; the handler is attached in OnEnable
 * and detached in OnDisable and OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;
using Firebase;
using Firebase.Analytics;
using Spine.Unity;

public class PopupChestInfo : MonoBehaviour
{
    public Text textChestName;
    public Text textGuardianCount;
    public Text textAtleastCount;
    public Text textPrice;
    public Text textTotal;
    public Text textGuardian;
    public Text textVang;
    public Text textIap;

    public Image cardTypeImage;
    public Image imgCardTotal;
    public SkeletonDataAsset[] dataAsset;
    public SkeletonGraphic chestModel;
    public Sprite[] cardImg;

    public Image buttonBuy;
    public Image buttonBuy1;
    public GameObject btBuyIap;
    /// <summary>
    /// Original sprites of the two buy-button images, cached on the first Init so that a later Init
    /// can restore them after they were swapped for gray ones.
    /// </summary>
    private Sprite sprBuy;
    private Sprite sprBuy1;

    private ShopItem.ItemType chestType;
    private int price;
    /// <summary>
    /// Gold reward shown here and passed to the chest popup, computed in Init as the current income
    /// times a per-pack multiplier.
    /// </summary>
    private double vangValue;

    public void Init(ShopItem.ItemType pchestType, int pPrice)
    {
        SoundManager.PlaySound("popup");
        chestType = pchestType;
        gameObject.SetActive(true);
        chestModel.SetSkeletonDataAsset(dataAsset[(int) chestType - 9]); // -9 vì ko dùng tới những enum trước nó, nếu trừ -8 thì bị lệch dataAset so với chestModel
        chestModel.Initialize(true);

        double current = GameManager.instance.GetCurrentIncome();
        price = pPrice;
        textPrice.text = price.ToString("N0");

        switch (chestType)
        {
            case ShopItem.ItemType.CHEST_PACK1:
                textChestName.text = CustomLocalization.Get("sliver_chest");
                textChestName.color = Color.white;
                textGuardianCount.text = "x2";
                textAtleastCount.text = "x1";
                cardTypeImage.sprite = cardImg[2];
                imgCardTotal.sprite = cardImg[3];
                // The reward scales with income: an income of 50 gives 15,000 here, 45,000 for the
                // golden pack and 150,000 for the epic pack.
                vangValue = current * 300;
                textTotal.text = CustomLocalization.Get("random");
                textGuardian.text = CustomLocalization.Get("rare_epic");
                buttonBuy.gameObject.SetActive(true);
                btBuyIap.SetActive(false);
                break;
            case ShopItem.ItemType.CHEST_PACK2:
                textChestName.text = CustomLocalization.Get("golden_chest");
                textChestName.color = new Color32(255, 233, 83, 255);
                textGuardianCount.text = "x6";
                textAtleastCount.text = "x1";
                cardTypeImage.sprite = cardImg[1];
                imgCardTotal.sprite = cardImg[3];
                vangValue = current * 900;
                textTotal.text = CustomLocalization.Get("random");
                textGuardian.text = CustomLocalization.Get("chest_epic");
                buttonBuy.gameObject.SetActive(true);
                btBuyIap.SetActive(false);
                break;
            case ShopItem.ItemType.CHEST_PACK3:
                textChestName.text = CustomLocalization.Get("epic_chest");
                textChestName.color = new Color32(255, 132, 255, 255);
                textGuardianCount.text = "x5";
                textAtleastCount.text = "x5";
                cardTypeImage.sprite = cardImg[1];
                imgCardTotal.sprite = cardImg[2];
                vangValue = current * 3000;
                textTotal.text = CustomLocalization.Get("rare_epic");
                textGuardian.text = CustomLocalization.Get("chest_epic");
                // This pack is bought with real money, so the coin button is hidden and the IAP
                // button shows the store's localized price.
                buttonBuy.gameObject.SetActive(false);
                btBuyIap.SetActive(true);
                textIap.text = IAPManager.Instance.GetProductLocalizePrice("chest_pack3");
                break;
        }

        textVang.text = Constant.ToDoubleString(vangValue);
        
        Parameter[] paramter = new Parameter[] {
            new Parameter( "screen", "shop" ),
            new Parameter( "ui", "box" ),
            new Parameter( "first_seasion", Splash.session < 2 ? 1 : 0 ),
        };
        Constant.LogFirebaseEvent("seasion_action", paramter);

        if (sprBuy == null)
        {
            sprBuy = buttonBuy.sprite;
            sprBuy1 = buttonBuy1.sprite;
        }
        // The epic pack is never grayed, because its price is not paid in coins.
        if (VangManager.GetInstance().TotalTien < price && chestType != ShopItem.ItemType.CHEST_PACK3 )
        {
            buttonBuy.sprite = GameManager.instance.buttonGray[0];
            buttonBuy1.sprite = GameManager.instance.buttonGray[1];
        }
        else
        {
            buttonBuy.sprite = sprBuy;
            buttonBuy1.sprite = sprBuy1;
        }

        GameManager.instance.SetPopup(gameObject);
    }

    private void OnEnable()
    {
        IAPManager._OnPurchaseSuccessed += IAPManager_OnPurchaseSuccessed;
    }

    private void OnPurchaseSuccess()
    {
        // Opens the chest with the reward computed in Init, then closes this popup.
        GameManager.instance.popupChestOpen.Init(chestType, vangValue);
        OnBack();
    }

    private void IAPManager_OnPurchaseSuccessed(Product productID)
    {
        // Both checks are needed. The purchase event is shared, so a chest_pack3 purchase should
        // open the chest only while this popup shows the epic pack, and purchases of other
        // products are ignored.
        if (chestType == ShopItem.ItemType.CHEST_PACK3
            && string.Equals(productID.definition.id, "chest_pack3", StringComparison.Ordinal))
        {
            OnPurchaseSuccess();
            IAPManager.Instance.AddIAPItem();
        }
    }

    private void OnDisable()
    {
        // Pairs with OnEnable, so the handler is not attached twice when the popup is shown again,
        // and purchases are ignored while the popup is hidden.
        IAPManager._OnPurchaseSuccessed -= IAPManager_OnPurchaseSuccessed;
    }

    private void OnDestroy()
    {
        // Detaches again when the object is destroyed; removing a handler that is not attached has
        // no effect.
        IAPManager._OnPurchaseSuccessed -= IAPManager_OnPurchaseSuccessed;
    }

    public void OnBuy()
    {
        if (chestType != ShopItem.ItemType.CHEST_PACK3)
        {
            // Coins are deducted before the chest opens. With too few coins, nothing changes and a
            // message is shown.
            if (VangManager.GetInstance().TotalTien >= price)
            {
                VangManager.GetInstance().TotalTien -= price;
                GameManager.instance.popupChestOpen.Init(chestType, vangValue);
                OnBack();
             
                Parameter[] paramter = new Parameter[] {
                    new Parameter( "cash_number", this.price ),
                    new Parameter( "type_items", this.chestType.ToString() ),
                    new Parameter( "action_type", "box" ),
                };
                Constant.LogFirebaseEvent("cash_use", paramter);
            }
            else
            {
                GameManager.instance.ShowMessage(CustomLocalization.Get("not_enough_money"));
            }
        }
        else
        {
            // This only starts the store purchase; the chest opens later in
            // IAPManager_OnPurchaseSuccessed if the purchase succeeds.
            IAPManager.Instance.BuyProduct("chest_pack3");
        }
    }

    public void OnBack()
    {
        gameObject.SetActive(false);
        GameManager.instance.RemovePopup(gameObject);
    }
}
