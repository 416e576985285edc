/*
 * Debug action that applies each pass-level offer trigger's offer to the session, in trigger
 * order.
 */
namespace UI.Common.DebugMenu
{
	public class OffersDebugPanel : DebugMenuPanel
	{
		[UIAction]
		public void GetStandardOffers()
		{
			var triggers = PassLevelOfferManager.GetTriggers();
			foreach(var trigger in triggers)
            {
				trigger.Offer.Apply(GameSession);
            }
		}
	}
}
