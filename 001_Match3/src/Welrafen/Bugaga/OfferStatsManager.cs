/*
 * Writes offer action events to the offers table, adding the offer type, duration and price to the
 * base columns.
 */
using System.Collections.Generic;

namespace Welrafen.Bugaga
{
	public class OfferStatsManager : BaseActionStatsManager
	{
		private const string TABLE    = "offers";
		private const string OFFER_ID = "offer_id";
		private const string DURATION = "duration";
		private const string PAYMENT   = "payment";
		
		public OfferStatsManager(StatsManager statsManager) : base(statsManager, TABLE)
		{
		}

		protected override Dictionary<string, string> GetParameters(BaseActionEvent e)
		{
			// Non-offer events return null. For offers, offer_id is the model's type and payment
			// is its price as text.
			if (!(e is OfferEvent offerEvent))
			{
				return default;
			}
			var param = new Dictionary<string, string>()
			{
				[OFFER_ID] = offerEvent.offerModel.type,
				[DURATION] = offerEvent.duration.ToString(),
				[PAYMENT]   = offerEvent.offerModel.price.ToString()
			};
			param.AddAllKVPFrom(base.GetParameters(e));
			return param;
		}
	}
}
