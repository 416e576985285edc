using UnityEngine;

namespace Welrafen.Analytics
{
    /// <summary>
    /// Hands the game's analytics events to the analytics service (Unity Analytics custom events).
    /// </summary>
    public static class AnalyticsEventManager
    {
        public static void LogEvent(BaseAnalyticsEvent analyticsEvent)
        {
            if (analyticsEvent == null)
            {
                Debug.LogWarning("AnalyticsEventManager: null event");
                return;
            }
            AnalyticsHelper.Event(analyticsEvent.Name, analyticsEvent.GetParameters());
        }
    }
}
