namespace Welrafen.Analytics
{
    [System.Serializable]
    public class PlayButtonClickedEvent : BaseAnalyticsEvent
    {
    }
}
