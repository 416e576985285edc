using ConvertingOffer;
using Events.UIEvents;
using Offers.ConvertingOffer;
using SelfOrderableEventChain.Resumers;
using TMPro;
using Welrafen.MCMU.Managers.InApp;
using UnityEngine;

namespace UI.ConvertingOffer
{
    // The converting offer's window: the offer's pack at its new price beside the old one; buying goes through
    // the store, and the window closes when the offer is bought; closing it lets the event chain go on.
    public class ConvertingOfferUI : WindowUIBase
    {
        [SerializeField]
        private TextMeshProUGUI             lbl_header;
        [SerializeField]
        private TextMeshProUGUI             lbl_price_new;
        [SerializeField]
        private TextMeshProUGUI             lbl_price_old;

        private ConvertingOfferTemplate _template;

        public WindowUIBase Initialize(ActiveConvertingOffer offer)
        {
            base.Initialize();

            var state = GameSession.PlayerProgress.ConvertingOfferState;
            _template = state.GetTemplate(offer.templateId);
            state.isOfferWindowOpened = true;
            GameSession.PlayerProgress.SavePlayerProgress();

            lbl_header.text = Welrafen.MCMU.Managers.LocaleManager.LocaleManager.Instance.Localize(_template.headerKey);
            lbl_price_new.text = GetPrice(_template.inAppTemplateId);
            lbl_price_old.text = GetPrice(_template.oldInAppTemplateId);
            return this;
        }

        private string GetPrice(string inAppTemplateId)
        {
            var template = GameSession.GameData.GetInAppProductTemplate(inAppTemplateId);
            var product = template == null ? null : GameSession.InAppGameManager.GetProductById(template.AppPID);
            if (product == null)
            {
                Debug.LogError($"Store product for {inAppTemplateId} not found");
                return "N/A";
            }

            return product.GetPriceString();
        }

        [UICallback]
        public void OnBuyClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            if (!DeviceManager.IsNetworkReachable || lbl_price_new.text == "N/A")
            {
                GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                return;
            }

            var inAppTemplate = GameSession.GameData.GetInAppProductTemplate(_template.inAppTemplateId);
            GameSession.InAppGameManager.Purchase(new PurchaseInfo_ConvertingOffer(inAppTemplate, _template));
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            base.OnUiEvent(e);

            if (e is ConvertingOfferEvent offerEvent && offerEvent.Type == ConvertingOfferEvent.FINISHED)
            {
                Close();
            }
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            GameSession.EventChainManager.ResumeChain(new ConvertingOfferResumer());
        }
    }
}
