// Stand-in for Unity IAP (UnityEngine.Purchasing) and Unity Ads (UnityEngine.Advertisements): services, not
// rebuilt. The store answers unpaid: every purchase fails and there is nothing to restore; only a test's own
// call of ProcessPurchase can buy the game. A shown ad is logged and answers Finished.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        /// <summary>
        /// Fixed to true for every product, while Unity IAP reports what the store says.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public Product(string id) { definition = new ProductDefinition { id = id, storeSpecificId = id }; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }

    public interface IExtensionProvider { T GetExtension<T>(); }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Hands the listener a store holding the products added.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store { listener = listener, products = builder.products };
            // The listener hears OnInitialized before Initialize returns, whereas Unity IAP
            // answers later, once the store has replied.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public IStoreListener listener;
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                Debug.Log("Store: " + product.definition.id + " not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() { return (T)(object)this; }

            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; internal set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        /// <summary>
        /// Ready for any placement as soon as Initialize has run, with no ad loaded, while Unity
        /// Ads reports whether an ad is ready for that placement.
        /// </summary>
        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Ads: showing " + placementId);
            // The callback runs before Show returns, where a real ad calls back only once it has
            // closed.
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
