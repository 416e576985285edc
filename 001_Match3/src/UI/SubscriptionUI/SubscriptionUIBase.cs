/*
 * Shared base for subscription windows that reacts to purchase results and to dismissal. A
 * successful purchase-finished event closes the window and instantly shows a thanks window. When
 * that closes, it either starts the air balloon tutorial or resumes the premium event chains.
 * Cancel and dark-veil clicks resume both premium chains.
 */
using UI.ThanksGivingUI;
using Utils;

namespace UI.SubscriptionUI
{
    public class SubscriptionUIBase : WindowUIBase
    {
        protected override void OnUiEvent(Events.UIEvents.UIEventBase e)
        {
            base.OnUiEvent(e);
            
            // Failed purchase events are ignored, so the window stays open for another try.
            if (e is InAppPurchaseFinishedEvent ie && ie.IsSuccess)
            {
                UiManager.GetOrCreateUi<ThanksGivingUI.ThanksGivingUI>(this.GameSession)
                    .Initialize(()=>
                    {
                        // While the air balloon init tutorial is pending, the tutorial starts only
                        // when no match-3 core instance exists. Otherwise nothing is resumed here.
                        if (this.GameSession.PlayerProgress.AirBalloonState.IsInitTutorial())
                        {
                            if (!Match3.M3Core.HaveInstance)
                                SelfOrderableEventChain.Entries.AirBalloonTutorial.StartTutorial(this.GameSession);
                        }
                        else
                        {
                            // The success path resumes the premium chain before the offer chain;
                            // the dismissal paths use the opposite order.
                            this.GameSession.EventChainManager.ResumeChain(
                                new SelfOrderableEventChain.Resumers.PremiumResumer());
                            this.GameSession.EventChainManager.ResumeChain(
                                new SelfOrderableEventChain.Resumers.PremiumOfferResumer());
                        }
                    }).InstantShow();
                // The thanks window is created and shown before this window closes.
                Close();
            }
        }
        
        public override void OnCancelClick()
        {
            base.OnCancelClick();
            // Dismissing the window lets both paused premium chains continue, offer first.
            this.GameSession.EventChainManager.ResumeChain(
                new SelfOrderableEventChain.Resumers.PremiumOfferResumer());
            this.GameSession.EventChainManager.ResumeChain(
                new SelfOrderableEventChain.Resumers.PremiumResumer());
        }

        public override void OnDarkVeilClicked()
        {
            base.OnDarkVeilClicked();
            this.GameSession.EventChainManager.ResumeChain(
                new SelfOrderableEventChain.Resumers.PremiumOfferResumer());
            this.GameSession.EventChainManager.ResumeChain(
                new SelfOrderableEventChain.Resumers.PremiumResumer());
        }
    }
}
