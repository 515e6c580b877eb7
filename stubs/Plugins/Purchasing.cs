// Stand-in for the Unity Purchasing (in-app billing) plug-in, in its namespace UnityEngine.Purchasing:
// only the types and members the game calls. Initialization succeeds at once with the products it
// is given. Every purchase ends in OnPurchaseFailed (unpaid); only a test's own call to
// StandInStore.ApproveNextPurchase sends the next purchase of a known product to ProcessPurchase.
// There is no key and no other way around.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }
    }

    public class Product
    {
        public Product(string id)
        {
            definition = new ProductDefinition(id);
        }

        public ProductDefinition definition { get; }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> productIds = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            productIds.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.productIds);
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The stand-in's store: it knows the products it was initialized with and answers unpaid.</summary>
    public class StandInStore : IStoreController, IExtensionProvider
    {
        private static bool approveNext;

        private readonly IStoreListener listener;
        private readonly List<string> products;

        static StandInStore()
        {
            EngineHost.Resetting += () => approveNext = false;
        }

        internal StandInStore(IStoreListener listener, List<string> products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>Test hook: the next purchase of a known product is paid.</summary>
        public static void ApproveNextPurchase()
        {
            approveNext = true;
        }

        public void InitiatePurchase(string productId)
        {
            Product product = new Product(productId);
            if (!products.Contains(productId))
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            bool paid = approveNext;
            approveNext = false;
            if (paid)
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
