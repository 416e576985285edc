/*
 * Describes one purchase step, named by one of the four prefixed type strings. It carries the
 * price in USD and in local currency, plus the store product, order id and purchase time.
 */
namespace Analytics.Events
{
	public class BillingEvent : BaseEvent
	{
		public const string INITIATED = "BillingEvent.INITIATED";
		public const string FAILED = "BillingEvent.FAILED";
		public const string SUCCEED = "BillingEvent.SUCCEED";
		public const string PROCESS_COMPLETE = "BillingEvent.PROCESS_COMPLETE";

		/// <summary>
		/// LevelsStatsManager.MoneySpent turns this into cents by multiplying by 100 and
		/// truncating, so 2.5 becomes 250.
		/// </summary>
		public float USDValue;
		public float Value;
		public string Currency;
		public string ProductID;
		public string OrderID;
		public long PurchaseTime;
			
		public BillingEvent(string type, float usd, float value, string currency, string product, string order, long time)
			: base(type)
		{
			USDValue = usd;
			Value = value;
			Currency = currency;
			ProductID = product;
			OrderID = order;
			PurchaseTime = time;
		}
	}
}
