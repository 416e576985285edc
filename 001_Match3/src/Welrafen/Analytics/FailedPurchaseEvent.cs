namespace Welrafen.Analytics
{
    [System.Serializable]
    public class FailedPurchaseEvent : BaseAnalyticsEvent
    {
        public string Reason;

        public FailedPurchaseEvent(string reason)
        {
            Reason = reason;
        }
    }
}
