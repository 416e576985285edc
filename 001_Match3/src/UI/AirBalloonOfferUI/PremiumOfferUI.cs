/*
 * Shows a premium offer window with a new and an old price, each looked up in the in-app store by
 * the AppPID of a template from PremiumOfferModel. Initialize must run before the buttons are
 * used, because it fills the price labels that OnBuyClick later checks. Buying dispatches a
 * SubscriptionEvent and opens the premium main window. Cancelling resumes the event chain with a
 * PremiumOfferResumer.
 */
using SelfOrderableEventChain.Resumers;
using TMPro;
using UnityEngine;

namespace UI.AirBalloonOfferUI
{
    public class PremiumOfferModel
    {

        public Welrafen.MCMU.GD.InAppProductTemplate InInAppTemplateId;
        public Welrafen.MCMU.GD.InAppProductTemplate OldInAppTemplateId;
    }

    public class PremiumOfferUI : WindowUIBase
    {
        [SerializeField]
        private TextMeshProUGUI             lbl_price_new;
        [SerializeField]
        private TextMeshProUGUI             lbl_price_old;

        public WindowUIBase Initialize(PremiumOfferModel model)
        {
            base.Initialize();
            InitPrices(model);
            return this;
        }

        private void InitPrices(PremiumOfferModel model)
        {
            var newTemplate = model.InInAppTemplateId;
            var storeProduct_new = GameSession.InAppGameManager.GetProductById(newTemplate.AppPID);
            if (storeProduct_new == null)
            {
                Debug.LogError($"Store product with id {newTemplate.AppPID} not found");
            }

            var oldTemplate = model.OldInAppTemplateId;
            var storeProduct_old = GameSession.InAppGameManager.GetProductById(oldTemplate.AppPID);
            if (storeProduct_old == null)
            {
                Debug.LogError($"Store product with id {oldTemplate.AppPID} not found");
            }

            // A missing store product is shown as "N/A", and OnBuyClick relies on exactly this
            // text to block buying.
            lbl_price_new.text = storeProduct_new == null ? "N/A" : storeProduct_new.GetPriceString();
            lbl_price_old.text = storeProduct_old == null ? "N/A" : storeProduct_old.GetPriceString();
        }

        [UICallback]
        public void OnBuyClick()
        {
            GameSession.FSM.State.PlayButtonSound();
            // The new price label doubles as an availability flag: with no network, or no product
            // found, the no-internet popup is shown and the window stays open.
            if (!DeviceManager.IsNetworkReachable || lbl_price_new.text == "N/A")
            {
                GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);  
                return;
            }

            // The reported level is one-based, so currentLevelIndex 4 is sent as level 5.
            GameSession.BGSEventDispatcher.DispatchEvent(new SubscriptionEvent("SHOW", GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1, "PREMIUM_OFFER"));
            GameSession.PremiumManager.ShowMainWindow();

            Close();
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            
            GameSession.EventChainManager.ResumeChain(new PremiumOfferResumer());
        }

        
    }
}
