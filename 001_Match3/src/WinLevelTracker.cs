using Welrafen.Analytics;

/// <summary>Reports each won saga level to the analytics services.</summary>
public static class WinLevelTracker
{
    private class LevelWin : BaseAnalyticsEvent
    {
        public int level;
    }

    public static void OnLevelWin(int levelIndex)
    {
        AnalyticsEventManager.LogEvent(new LevelWin { level = levelIndex + 1 });
    }
}
