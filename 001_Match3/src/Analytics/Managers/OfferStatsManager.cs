/*
 * Writes offer actions to the offers table, adding the offer type, duration and price to the base
 * columns. Any other event type yields null parameters.
 */
using System.Collections.Generic;
using Analytics.Events;

namespace Analytics.Managers
{
    public class OfferStatsManager : BaseActionStatsManager
    {
        private const string TABLE = "offers";
        private const string OFFER_ID = "offer_id";
        private const string DURATION = "duration";
        private const string PAYMENT = "payment";

        public OfferStatsManager(StatsManager statsManager) : base(statsManager, TABLE)
        {
        }

        protected override Dictionary<string, string> GetParameters(BaseActionEvent e)
        {
            if ((e is OfferEvent) == false)
            {
                return null;
            }
            var offerEvent = (OfferEvent) e;
            var parameters = new Dictionary<string, string>()
            {
                [OFFER_ID] = offerEvent.offerModel.Type,
                [DURATION] = offerEvent.duration.ToString(),
                [PAYMENT] = offerEvent.offerModel.Price.ToString()
            };
            // The merged row has three offer columns plus three or four base columns, depending on
            // whether custom text is set.
            parameters.AddAllKVPFrom(base.GetParameters(e));
            return parameters;
        }
    }
}
