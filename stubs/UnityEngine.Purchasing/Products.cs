// Stand-in for Unity IAP's product types (UnityEngine.Purchasing): products with their definition (ids, type),
// store metadata (no store answers here: empty title and price string, price 0) and receipt (none unless a
// purchase went through), the product collection, IDs and the purchase result enums.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>All three: a product catalog names its products' types by number.</summary>
    public enum ProductType
    {
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        UserCancelled = 4,
        DuplicateTransaction = 6
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum AppStore
    {
        NotSpecified,
        GooglePlay,
        AmazonAppStore,
        AppleAppStore
    }

    public enum FakeStoreUIMode
    {
        StandardUser = 1
    }

    public enum AppleStorePromotionVisibility
    {
        Default
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string priceString, string title, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        /// <summary>When the stand-in store last sold this product (only a test's purchase).</summary>
        internal DateTime? purchaseDate { get; set; }
    }

    public class ProductCollection
    {
        private readonly Product[] _products;

        internal ProductCollection(Product[] products)
        {
            _products = products;
        }

        public Product[] all => (Product[])_products.Clone();

        public Product WithID(string id) => _products.FirstOrDefault(p => p.definition.id == id);

        public Product WithStoreSpecificID(string id) => _products.FirstOrDefault(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    /// <summary>A product's id in each store (store name to id).</summary>
    public class IDs
    {
        private readonly Dictionary<string, string> _ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) _ids[store] = id;
        }

        internal string For(string store) => store != null && _ids.TryGetValue(store, out var id) ? id : null;
    }

    public enum Result
    {
        True,
        False
    }

    public class SubscriptionManager
    {
        private readonly Product _product;

        public SubscriptionManager(Product product, string intro_json)
        {
            _product = product;
        }

        public SubscriptionInfo getSubscriptionInfo()
        {
            if (!_product.hasReceipt) throw new InvalidOperationException("The product " + _product.definition.id + " has no receipt.");
            var subscribed = _product.definition.type == ProductType.Subscription && _product.purchaseDate.HasValue;
            return new SubscriptionInfo(_product.definition.storeSpecificId, subscribed, _product.purchaseDate ?? DateTime.MinValue);
        }
    }

    public class SubscriptionInfo
    {
        private readonly string _productId;
        private readonly bool _subscribed;
        private readonly DateTime _purchaseDate;

        internal SubscriptionInfo(string productId, bool subscribed, DateTime purchaseDate)
        {
            _productId = productId;
            _subscribed = subscribed;
            _purchaseDate = purchaseDate;
        }

        public string getProductId() => _productId;
        public DateTime getPurchaseDate() => _purchaseDate;
        public Result isSubscribed() => _subscribed ? Result.True : Result.False;
    }
}
