// Stand-in for the ironSource ad SDK's agent and events (IronSource.Agent, IronSourceEvents): no rewarded video is
// ever available, none is shown, and the rewarded event is never raised.
using System;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    public bool isRewardedVideoAvailable()
    {
        return false;
    }

    public bool isRewardedVideoPlacementCapped(string placementName)
    {
        return false;
    }

    public void showRewardedVideo(string placementName)
    {
    }
}

public static class IronSourceEvents
{
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
}
