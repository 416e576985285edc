namespace Welrafen.Analytics
{
    [System.Serializable]
    public class SuccessfullPurchaseEvent : BaseAnalyticsEvent
    {
        public float USDPrice;
        public float Price;
        public string Currency;
        public string ProductID;
        public string TransactionID;
        public string PurchaseDate;

        public SuccessfullPurchaseEvent(float usdPrice, float price, string currency, string productId, string transactionId, string purchaseDate)
        {
            USDPrice = usdPrice;
            Price = price;
            Currency = currency;
            ProductID = productId;
            TransactionID = transactionId;
            PurchaseDate = purchaseDate;
        }
    }
}
