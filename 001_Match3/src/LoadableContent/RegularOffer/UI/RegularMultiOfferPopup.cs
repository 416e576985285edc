/*
 * Shows a two-option regular offer by casting the model's current offer to MultiOffer and filling
 * a parallel set of labels for sub-offers A and B. Each side shows its ruby, energy and dynamite
 * counts, its discount, and its old and new store prices, while a shared timer counts down the
 * model's remaining time. The two buy callbacks hand the chosen sub-offer to the base popup's
 * OnBuyClick, so the purchase and the success handling both go through RegularOfferPopup.
 */
using Welrafen.Managers.InApp.Data;
using TMPro;
using UI.Common.Timer;
using UI.Components.Module;
using UI.Core.Popup;
using Utils;
using Utils.LocaleData;

namespace LoadableContent.RegularOffer.UI
{
    public class RegularMultiOfferPopup : RegularOfferPopup
    {
        public TextMeshProUGUI LabelRubyA;
        public TextMeshProUGUI LabelRubyB;
        public TextMeshProUGUI LabelEnergyA;
        public TextMeshProUGUI LabelEnergyB;
        public TextMeshProUGUI LabelDynamiteA;
        public TextMeshProUGUI LabelDynamiteB;
        public TextMeshProUGUI LabelPriceOldA;
        public TextMeshProUGUI LabelPriceNewA;
        public TextMeshProUGUI LabelPriceOldB;
        public TextMeshProUGUI LabelPriceNewB;
        public TextMeshProUGUI LabelDiscountA;
        public TextMeshProUGUI LabelDiscountB;
        
        public TimerComponentProxy Timer;

        /// <summary>
        /// Set in Initialize and read by both buy callbacks, so Initialize must run first.
        /// </summary>
        private MultiOffer _offer;

        public override void Initialize(RegularOfferModel model)
        {
            base.Initialize(model);
            Model = model;
            // Requires the model's config to be the multi-offer form; a plain Offer fails this
            // cast.
            _offer = (MultiOffer) Model.Offer;

            // Each sub-offer's short product IDs are expanded with Offer.GetFullProductID before
            // lookup; a product the in-app manager does not return gives null, which is shown
            // below as N/A.
            IInAppData oldA = GameSession.InAppGameManager.GetProductById(Offer.GetFullProductID(_offer.OfferA.OldProductID));
            IInAppData newA = GameSession.InAppGameManager.GetProductById(Offer.GetFullProductID(_offer.OfferA.NewProductID));
            IInAppData oldB = GameSession.InAppGameManager.GetProductById(Offer.GetFullProductID(_offer.OfferB.OldProductID));
            IInAppData newB = GameSession.InAppGameManager.GetProductById(Offer.GetFullProductID(_offer.OfferB.NewProductID));

            // The same icon size goes to every reward description, and only each description's
            // Count is used below.
            const float ICON_SIZE = 76.5f;
            // GetItem matches RewardType.Item together with a specific ItemType, so each label
            // reads one reward from that sub-offer's Items list.
            RewardDescription rubyA = RewardHelper.GetRewardDescription(
                _offer.OfferA.GetItem(Welrafen.MCMU.GD.RewardType.Item, Welrafen.MCMU.GD.ItemType.ruby),
                RewardHelper.RewardDescriptionType.SHORT, ICON_SIZE);
            RewardDescription energyA = RewardHelper.GetRewardDescription(
                _offer.OfferA.GetItem(Welrafen.MCMU.GD.RewardType.Item, Welrafen.MCMU.GD.ItemType.EEEnergy),
                RewardHelper.RewardDescriptionType.SHORT, ICON_SIZE);
            RewardDescription dynamiteA = RewardHelper.GetRewardDescription(
                _offer.OfferA.GetItem(Welrafen.MCMU.GD.RewardType.Item, Welrafen.MCMU.GD.ItemType.EEDynamite),
                RewardHelper.RewardDescriptionType.SHORT, ICON_SIZE);
            
            RewardDescription rubyB = RewardHelper.GetRewardDescription(
                _offer.OfferB.GetItem(Welrafen.MCMU.GD.RewardType.Item, Welrafen.MCMU.GD.ItemType.ruby),
                RewardHelper.RewardDescriptionType.SHORT, ICON_SIZE);
            RewardDescription energyB = RewardHelper.GetRewardDescription(
                _offer.OfferB.GetItem(Welrafen.MCMU.GD.RewardType.Item, Welrafen.MCMU.GD.ItemType.EEEnergy),
                RewardHelper.RewardDescriptionType.SHORT, ICON_SIZE);
            RewardDescription dynamiteB = RewardHelper.GetRewardDescription(
                _offer.OfferB.GetItem(Welrafen.MCMU.GD.RewardType.Item, Welrafen.MCMU.GD.ItemType.EEDynamite),
                RewardHelper.RewardDescriptionType.SHORT, ICON_SIZE);

            LabelRubyA.text = rubyA.Count.Localize();
            LabelEnergyA.text = energyA.Count.Localize();
            LabelDynamiteA.text = dynamiteA.Count.Localize();
            // The discount is shown as a whole number followed by a percent sign, so 30 becomes
            // 30%.
            LabelDiscountA.text = $"{_offer.OfferA.Discount}%";
            LabelPriceOldA.text = oldA == null ? "N/A" : oldA.GetPriceString();
            LabelPriceNewA.text = newA == null ? "N/A" : newA.GetPriceString();

            LabelRubyB.text = rubyB.Count.Localize();
            LabelEnergyB.text = energyB.Count.Localize();
            LabelDynamiteB.text = dynamiteB.Count.Localize();
            LabelDiscountB.text = $"{_offer.OfferB.Discount}%";
            LabelPriceOldB.text = oldB == null ? "N/A" : oldB.GetPriceString();
            LabelPriceNewB.text = newB == null ? "N/A" : newB.GetPriceString();

            Timer.Countdown(Model.GetTimer);
        }
        
        [UICallback]
        public void OnBuyClickA()
        {
            OnBuyClick(_offer.OfferA);
        }

        [UICallback]
        public void OnBuyClickB()
        {
            OnBuyClick(_offer.OfferB);
        }
    }
}
