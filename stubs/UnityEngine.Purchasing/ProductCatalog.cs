// Stand-in for Unity IAP's product catalog (UnityEngine.Purchasing.ProductCatalog): LoadDefaultCatalog reads the
// catalog the project ships as the resource "IAPProductCatalog" (JSON: products with id, type and store ids);
// without one the catalog is empty, as in the engine.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public class ProductCatalog
    {
        [JsonProperty("products")]
        private List<ProductCatalogItem> _products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allValidProducts =>
            _products.Where(p => p != null && !string.IsNullOrEmpty(p.id) && p.id.Trim().Length != 0).ToList();

        public static ProductCatalog LoadDefaultCatalog()
        {
            var asset = Resources.Load<TextAsset>("IAPProductCatalog");
            if (asset == null) return new ProductCatalog();
            return JsonConvert.DeserializeObject<ProductCatalog>(asset.text) ?? new ProductCatalog();
        }
    }

    public class ProductCatalogItem
    {
        [JsonProperty("storeIDs")]
        private List<StoreID> _storeIDs = new List<StoreID>();

        [JsonProperty]
        public string id { get; private set; }

        [JsonProperty]
        public ProductType type { get; private set; }

        public ICollection<StoreID> allStoreIDs => _storeIDs.ToList();
    }

    public class StoreID
    {
        [JsonProperty]
        public string store { get; private set; }

        [JsonProperty]
        public string id { get; private set; }
    }
}
