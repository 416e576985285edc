// Stand-in for Unity IAP's store (UnityEngine.Purchasing: UnityPurchasing, ConfigurationBuilder,
// StandardPurchasingModule, the listener, controller and extension interfaces). Billing answers unpaid:
// initialization succeeds on a later frame with the configured products (no receipts, not purchased), or fails
// with NoProductsAvailable when none is configured; every purchase ends in OnPurchaseFailed
// (PurchasingUnavailable). Only a test may set UnityPurchasing.TestPurchasesSucceed, which makes purchases go
// through ProcessPurchase with a fake receipt instead. Callbacks run from the engine loop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        Dictionary<string, string> GetIntroductoryPriceDictionary();
        void SetStorePromotionVisibility(Product product, AppleStorePromotionVisibility visible);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void ContinuePromotionalPurchases();
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayStoreExtensions
    {
    }

    public interface ITransactionHistoryExtensions
    {
    }

    public interface IAppleConfiguration
    {
        void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback);
    }

    public class StandardPurchasingModule
    {
        private static StandardPurchasingModule _instance;

        private StandardPurchasingModule()
        {
        }

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        internal AppStore appStore { get; private set; } = AppStore.NotSpecified;

        public static StandardPurchasingModule Instance() => _instance = _instance ?? new StandardPurchasingModule();

        public static StandardPurchasingModule Instance(AppStore androidStore)
        {
            var module = Instance();
            module.appStore = androidStore;
            return module;
        }

        internal string StoreName()
        {
            switch (appStore)
            {
                case AppStore.GooglePlay: return "GooglePlay";
                case AppStore.AmazonAppStore: return "AmazonApps";
                case AppStore.AppleAppStore: return "AppleAppStore";
                default: return "fake";
            }
        }
    }

    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();
        private readonly StandInStore _store;

        private ConfigurationBuilder(StandardPurchasingModule module)
        {
            _store = new StandInStore(module);
        }

        internal IReadOnlyList<ProductDefinition> products => _products;
        internal StandInStore store => _store;

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder(module);

        public T Configure<T>() => (T)(object)_store;

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            _products.RemoveAll(p => p.id == id);
            _products.Add(new ProductDefinition(id, storeIDs?.For(_store.StoreName) ?? id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Test switch of the stand-in (only a test sets it): purchases succeed with a fake receipt.</summary>
        public static bool TestPurchasesSucceed { get; set; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = builder.store;
            var definitions = builder.products.ToList();
            Debug.Log("UnityPurchasing: initializing with " + definitions.Count + " product(s), store " + store.StoreName);
            EngineLoop.After(0f, () =>
            {
                if (definitions.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                store.Open(listener, definitions);
                listener.OnInitialized(store, store);
            });
        }
    }

    /// <summary>The stand-in's store: controller, extensions and Apple configuration in one.</summary>
    internal sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions,
        ITransactionHistoryExtensions, IAppleConfiguration
    {
        private readonly Dictionary<string, AppleStorePromotionVisibility> _promotionVisibility = new Dictionary<string, AppleStorePromotionVisibility>();
        private readonly List<Product> _pending = new List<Product>();
        private IStoreListener _listener;
        private Action<Product> _promotionalPurchaseCallback;
        private Action<Product> _deferredListener;

        internal StandInStore(StandardPurchasingModule module)
        {
            StoreName = module.StoreName();
        }

        internal string StoreName { get; }
        public ProductCollection products { get; private set; } = new ProductCollection(new Product[0]);

        internal void Open(IStoreListener listener, List<ProductDefinition> definitions)
        {
            _listener = listener;
            products = new ProductCollection(definitions.Select(d => new Product(d, new ProductMetadata("", "", "", 0m))).ToArray());
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.LogWarning("UnityPurchasing: trying to purchase a null product");
                return;
            }
            Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " initiated");
            EngineLoop.After(0f, () =>
            {
                if (!UnityPurchasing.TestPurchasesSucceed)
                {
                    Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " failed: billing is unavailable");
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    return;
                }
                var transaction = Guid.NewGuid().ToString();
                product.transactionID = transaction;
                product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"ThisIsFakeReceiptData\"}";
                product.purchaseDate = DateTime.UtcNow;
                if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending && !_pending.Contains(product))
                    _pending.Add(product);
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null && _pending.Remove(product)) Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " confirmed");
        }

        public T GetExtension<T>() => this is T extension ? extension : default;

        public Dictionary<string, string> GetIntroductoryPriceDictionary() => new Dictionary<string, string>();

        public void SetStorePromotionVisibility(Product product, AppleStorePromotionVisibility visible) =>
            _promotionVisibility[product.definition.storeSpecificId] = visible;

        public void RegisterPurchaseDeferredListener(Action<Product> callback) => _deferredListener = callback;

        /// <summary>No promotional purchase is ever intercepted here, so there is none to continue.</summary>
        public void ContinuePromotionalPurchases()
        {
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("UnityPurchasing: restoring transactions failed: billing is unavailable");
            if (callback != null) EngineLoop.After(0f, () => callback(false));
        }

        public void SetApplePromotionalPurchaseInterceptorCallback(Action<Product> callback) => _promotionalPurchaseCallback = callback;
    }
}
