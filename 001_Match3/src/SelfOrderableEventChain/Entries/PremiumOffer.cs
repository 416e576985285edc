/*
 * Premium sale entry. With in-app purchases or subscriptions unavailable, it resumes at once with
 * a PremiumOfferResumer. Otherwise it runs a PromoSubscriptionsWindowShownCommand and asks
 * PremiumManager to show the sale.
 */
namespace SelfOrderableEventChain.Entries
{
    using SelfOrderableEventChain.Resumers;

    internal class PremiumOffer : ChainEntry<PremiumOfferResumer>
    {
        public PremiumOffer() : base(ChainEntryId.offer_PREMIUM)
        {
        }

        public override void OnEnter()
        {
            if (this.GameSession.DeviceManager.IsInAppPurchaseAvailable == false
                || this.GameSession.PremiumManager.IsSubscriptionsEnabled() == false)
            {
                this.GameSession.EventChainManager.ResumeChain(new PremiumOfferResumer());
            }
            else
            {

                // The command is executed before ShowSale is called.
                this.GameSession.CommandProcessor.Execute(new PromoSubscriptionsWindowShownCommand());
                this.GameSession.PremiumManager.ShowSale(this.GameSession);
            }
        }

        public override bool IsInstant() => false;
    }
}
