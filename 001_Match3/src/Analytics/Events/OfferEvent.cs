using Analytics.Models;

namespace Analytics.Events
{
    // An action of a timed offer or event (tournament, story, cryptex...) for the statistics.
    public class OfferEvent : BaseActionEvent
    {
        public readonly OfferAnalyticsModel offerModel;
        public readonly long duration;

        public OfferEvent(OfferAnalyticsModel offerModel, string actionType, int level = 0, string customParam = "", long duration = 0) : base(actionType, level, customParam)
        {
            this.offerModel = offerModel;
            this.duration = duration;
        }
    }
}
