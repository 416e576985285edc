namespace Events.UIEvents
{
    /// <summary>The player's premium subscription changed: subscribed, upgraded, or its promo ended.</summary>
    public class SubscriptionChangedEvent : UIEventBase
    {
        public enum ChangeType
        {
            Subscribe,
            Upgrade,
            PremiumPromoEnded
        }

        public ChangeType Change { get; }

        public SubscriptionChangedEvent(ChangeType change)
        {
            Change = change;
        }
    }
}
