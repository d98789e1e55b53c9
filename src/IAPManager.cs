/*
 * Wraps Unity Purchasing for the game's store. The first read of Instance builds the singleton,
 * registers every PRODUCTS row as a consumable and starts initialization. The store then calls
 * OnInitialized, which supplies the controller that price lookups and purchases need; until that
 * happens both treat the store as unavailable. Each successful purchase reaches ProcessPurchase,
 * which hands the product to the _OnPurchaseSuccessed subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store: initializes Unity Purchasing with the game's product list (ids and prices), buys by
/// id and announces every paid product through _OnPurchaseSuccessed.
/// </summary>
public class IAPManager : IStoreListener
{
    /// <summary>
    /// Each row pairs a product id with a second string, and the two are passed together to
    /// AddProduct.
    /// </summary>
    private static readonly string[,] PRODUCTS =
    {
        { "dog_pack", "$2.99" }, { "start_pack", "$4.99" }, { "advance_pack", "$9.99" },
        { "girl_pack1", "$4.99" }, { "girl_pack2", "$4.99" }, { "girl_pack3", "$4.99" },
        { "auto_pack", "$2.99" }, { "chest_pack3", "$9.99" },
    };
    private static IAPManager _instance;
    public static Action<Product> _OnPurchaseSuccessed;
    private IStoreController controller;

    public static IAPManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // The instance is stored before initialization starts, so the listener handed to
                // UnityPurchasing is the singleton itself.
                _instance = new IAPManager();
                ConfigurationBuilder builder = ConfigurationBuilder.Instance();
                for (int i = 0; i < PRODUCTS.GetLength(0); i++)
                {
                    builder.AddProduct(PRODUCTS[i, 0], ProductType.Consumable, PRODUCTS[i, 1]);
                }
                UnityPurchasing.Initialize(_instance, builder);
            }
            return _instance;
        }
    }

    public string GetProductLocalizePrice(string productId)
    {
        // The result is empty before the store has initialized, or for an id the store does not
        // know.
        Product product = controller == null ? null : controller.products.WithID(productId);
        return product == null ? string.Empty : product.metadata.localizedPriceString;
    }

    public void BuyProduct(string productId)
    {
        if (controller == null || controller.products.WithID(productId) == null)
        {
            GameManager.instance.ShowMessage("The store is not available");
            return;
        }
        controller.InitiatePurchase(productId);
    }

    /// <summary>Counts the completed purchases ("iap_count").</summary>
    public void AddIAPItem()
    {
        Constant.SetIntPref("iap_count", Constant.GetIntPref("iap_count", 0) + 1);
    }

    public void OnInitialized(IStoreController storeController)
    {
        controller = storeController;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (_OnPurchaseSuccessed != null)
        {
            _OnPurchaseSuccessed(e.purchasedProduct);
        }
        // The purchase is reported as complete as soon as the subscribers have run.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        GameManager.instance.ShowMessage("Purchase failed: " + reason);
    }
}
