/*
 * Wraps one Unity IAP Product behind IInAppData. Identifiers, localized title and price,
 * transaction id and receipt are read from the product on every call, not stored. It also keeps a
 * Uid given at construction and a purchaseTime that the purchase flow fills in.
 */
using System;
using Utils;
using UnityEngine.Purchasing;

namespace Welrafen.Managers.InApp.Data
{
    [Serializable]
    public class InAppData : IInAppData
    {
        /// <summary>
        /// Stays at its default until InAppManager.ProcessPurchase stamps it with TimeMachine.Now()
        /// after a successful purchase.
        /// </summary>
        public DateTime purchaseTime;

        public readonly string Uid;
        private Product _product;

        public InAppData(string uid, Product p)
        {
            Uid = uid;
            _product = p;
        }

        public Product Product => _product;

        public string GetStoreID() => _product.definition.storeSpecificId;
        public string GetID() => _product.definition.id;
        public string GetTitle() => _product.metadata.localizedTitle;
        public string GetPriceString() => _product.metadata.localizedPriceString;
        /// <summary>
        /// Narrows the store's decimal price to float, so a price such as 0.99 is kept only to
        /// float precision.
        /// </summary>
        public float GetPrice() => (float)_product.metadata.localizedPrice;
        public string GetCurrency() => _product.metadata.isoCurrencyCode;
        public string GetTransactionID() => _product.transactionID;
        /// <summary>
        /// Returns an empty string rather than null when the product carries no receipt.
        /// </summary>
        public string GetPayLoad() => _product.hasReceipt ? _product.receipt : "";
        public DateTime GetPurchaseTime() => this.purchaseTime;
        public long GetPurchaseUnixTime()
        {
            return TimeMachine.TotalUnixSeconds(this.purchaseTime);
        }
        public bool IsSubscription() => _product.definition.type == ProductType.Subscription;

        /// <summary>
        /// Equal only to the same instance or to a Product with the same definition id. A different
        /// InAppData instance fails the as-cast to Product and compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return Equals(obj as Product);
        }
        public bool Equals(Product other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            return _product.definition.id == other.definition.id;
        }
        public override string ToString()
        {
            if (_product != null)
                return string.Format("price:{0}, id:{1}, name:{2}", _product.metadata.localizedPrice, _product.definition.id, _product.metadata.localizedTitle);
            else
                return string.Format("product uid:{0}", Uid);
        }
    }
}
