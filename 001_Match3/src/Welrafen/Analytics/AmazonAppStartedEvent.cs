namespace Welrafen.Analytics
{
    [System.Serializable]
    public class AmazonAppStartedEvent : BaseAnalyticsEvent
    {
    }
}
