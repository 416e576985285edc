/*
 * Base popup for regular offers that holds the model, starts purchases and reacts to their
 * results. A buy first checks whether the device can make purchases, then tracks the click and
 * starts a purchase for the given offer's new product. The thanks screen is shown and the popup
 * closed only for a successful purchase event whose info carries this model's ID. The event chain
 * resumes after the thanks screen, on cancel or on a veil click, so each way out of the popup
 * continues the chain.
 */
using Welrafen.MCMU;
using Welrafen.MCMU.Managers.InApp;
using Events.UIEvents;
using SelfOrderableEventChain.Entries;
using UI.Core.Popup;

namespace LoadableContent.RegularOffer.UI
{
    public class RegularOfferPopup : Popup
    {
        protected RegularOfferModel Model;

        public virtual void Initialize(RegularOfferModel model)
        {
            base.Initialize();
            Model = model;
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);
            
            if (e is InAppPurchaseFinishedEvent inAppEvent)
            {
                if (inAppEvent.IsSuccess)
                {
                    // A purchase whose OfferID differs from this model's ID fails this check, so
                    // the open popup stays as it is.
                    if (((PurchaseInfoRegularOffer)inAppEvent.PurchaseInfo).OfferID == Model.ID)
                    {
                        // The chain resumes inside the thanks callback, so the next chained event
                        // waits until the thanks screen is done.
                        GameSession.FSM.State.ShowThanksGiving(new System.Action(() =>
                        {
                            GameSession.EventChainManager.ResumeChain(new RegularOfferChainResumer());
                        }));
                        Close();
                    }
                }
            }
        }

        protected void OnBuyClick(Offer offer)
        {
            PlayButtonSound();
            if (!GameSession.DeviceManager.IsInAppPurchaseAvailable)
            {
                GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
            }
            else
            {
                Model.TrackAction("BUTTON_CLICK");
                // The template is looked up with the short NewProductID, not the full store ID.
                // The model and offer travel with the purchase info, so the success event can be
                // matched back to this popup by ID.
                GameSession.InAppGameManager.Purchase(new PurchaseInfoRegularOffer(GameSession.GameData.GetInAppProductTemplate(offer.NewProductID), Model, offer));
            }
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            GameSession.EventChainManager.ResumeChain(new RegularOfferChainResumer());
        }

        public override void OnDarkVeilClicked()
        {
            base.OnDarkVeilClicked();
            GameSession.EventChainManager.ResumeChain(new RegularOfferChainResumer());
        }
    }
}
