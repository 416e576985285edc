/*
 * A UI event carrying the new premium state as a settable flag.
 */
namespace Events.UIEvents.Town
{
    public class PremiumStateChangedEvent : UIEventBase
    {
        public bool State { get; set; }
    }
}
