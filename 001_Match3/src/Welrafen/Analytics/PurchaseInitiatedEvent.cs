/*
 * Analytics event for a purchase start, holding the float value given at construction.
 */
namespace Welrafen.Analytics
{
    [System.Serializable]
    public class PurchaseInitiatedEvent : BaseAnalyticsEvent
    {
        public float Value;

        public PurchaseInitiatedEvent(float value)
        {
            Value = value;
        }
    }
}
