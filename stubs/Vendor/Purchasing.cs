// Stand-in for Unity IAP (UnityEngine.Purchasing): products and prices come from the game's own list; every purchase fails as unpaid unless a test pays.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseProcessingResult { Complete }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance()
        {
            return new ConfigurationBuilder();
        }

        /// <summary>price is the stand-in's extra: the store shows the price the game lists.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, string price)
        {
            products.all.RemoveAll(p => p.definition.id == id);
            products.all.Add(new Product(new ProductDefinition(id), new ProductMetadata(price)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.all.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            // Calls OnInitialized at once, inside Initialize, with the game's own list; Unity IAP
            // reports initialization later, once the store has answered.
            listener.OnInitialized(new StoreController(listener, builder.products));
        }
    }

    /// <summary>Test-only switch: nobody pays on this machine unless a test's own call sets PayForTest.</summary>
    public static class StoreStandIn
    {
        public static bool PayForTest;
    }

    internal class StoreController : IStoreController
    {
        private readonly IStoreListener listener;

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        /// <summary>The game buys only products of its own list.</summary>
        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (StoreStandIn.PayForTest)
            {
                EngineLoop.Log("[store] " + productId + " paid (test)");
                // ProcessPurchase runs synchronously inside InitiatePurchase and its returned
                // PurchaseProcessingResult is ignored; in Unity IAP the store calls it later and a
                // Pending result keeps the purchase open.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                EngineLoop.Log("[store] " + productId + " " + product.metadata.localizedPriceString + ": payment declined");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
