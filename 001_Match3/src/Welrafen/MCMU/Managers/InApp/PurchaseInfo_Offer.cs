/*
 * Records an in-app purchase of an offer under the offer statistics category. When the purchase
 * succeeds, it executes a command that completes the pack identified by the stored offer id.
 */
using Welrafen.MCMU.GD;

namespace Welrafen.MCMU.Managers.InApp
{
	[System.Serializable]
	public class PurchaseInfo_Offer : PurchaseInfoBase
	{
		public readonly string OfferId;
		public PurchaseInfo_Offer(InAppProductTemplate template, string offerId) : base(template, "default")
		{
			this.OfferId = offerId;
			this.productInfo.category = InAppProductStatisticInfo.OFFER;
		}

		public override void OnPurchaseSucceed(GameSession gs)
		{
			CompleteOfferPackCommand offerCommand = new CompleteOfferPackCommand(OfferId);
			gs.CommandProcessor.Execute(offerCommand);
		}
	}
}
