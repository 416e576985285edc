/*
 * Premium popup entry. When in-app purchases or subscriptions are unavailable, it resumes the
 * chain at once with a PremiumResumer. Otherwise it dispatches a subscription SHOW event and opens
 * the premium main window.
 */
namespace SelfOrderableEventChain.Entries
{
    using SelfOrderableEventChain.Resumers;

    internal class Premium : ChainEntry<PremiumResumer>
    {
        bool isAfterWin;

        public Premium(bool isAfterWin) : base(ChainEntryId.popup_PREMIUM)
        {
            this.isAfterWin = isAfterWin;
        }

        public override void OnEnter()
        {
            if (this.GameSession.DeviceManager.IsInAppPurchaseAvailable == false
                || this.GameSession.PremiumManager.IsSubscriptionsEnabled() == false)
            {
                this.GameSession.EventChainManager.ResumeChain(new PremiumResumer());
            }
            else
            {
                // The referrer tag follows the flag given at construction: a win or a loss.
                var showReferrer = isAfterWin ? "AFTER_WIN_BALLOON" : "AFTER_LOST_BALLOON";

                // Sends currentLevelIndex + 1. For example, an index of 4 is reported as 5.
                this.GameSession.BGSEventDispatcher.DispatchEvent(new SubscriptionEvent("SHOW", this.GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1, showReferrer));

                this.GameSession.PremiumManager.ShowMainWindow();
            }
        }
        public override bool IsInstant() => false;
    }
}
