/*
 * An analytics action event for subscriptions that passes its arguments straight to
 * BaseActionEvent, with level 0 and an empty custom parameter as defaults.
 */
using Analytics.Events;

public class SubscriptionEvent : BaseActionEvent
{
    public SubscriptionEvent(string actionType, int level = 0, string customParam = "")
        : base(actionType, level, customParam)
    {
    }
}
