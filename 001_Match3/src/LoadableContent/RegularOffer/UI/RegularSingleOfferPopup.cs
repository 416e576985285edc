/*
 * Shows a single regular offer by casting the model's offer to Offer and looking up its old and
 * new store products by full ID. It fills the ruby count, the discount line and both prices,
 * showing N/A for any product the in-app manager does not return. Its buy callback passes that
 * offer to the base popup's purchase path.
 */
using Welrafen.Managers.InApp.Data;
using TMPro;
using Utils;
using Utils.LocaleData;

namespace LoadableContent.RegularOffer.UI
{
    public class RegularSingleOfferPopup : RegularOfferPopup
    {
        public TextMeshProUGUI LabelRuby;
        public TextMeshProUGUI LabelDiscount;
        public TextMeshProUGUI LabelPriceOld;
        public TextMeshProUGUI LabelPriceNew;

        private Offer _offer;

        public override void Initialize(RegularOfferModel model)
        {
            base.Initialize(model);
            // Requires the single-offer config; a MultiOffer fails this cast.
            _offer = (Offer) Model.Offer;

            IInAppData old = GameSession.InAppGameManager.GetProductById(Offer.GetFullProductID(_offer.OldProductID));
            IInAppData new_ = GameSession.InAppGameManager.GetProductById(Offer.GetFullProductID(_offer.NewProductID));
            RewardDescription rubyDescription = RewardHelper.GetRewardDescription(_offer.GetItem(Welrafen.MCMU.GD.RewardType.Item, Welrafen.MCMU.GD.ItemType.ruby), RewardHelper.RewardDescriptionType.SHORT, 76.5f);
            LabelRuby.text = rubyDescription.Count.Localize(); ;
            // Shown on two lines, so a discount of 30 reads 30% with OFF below it.
            LabelDiscount.text = $"{_offer.Discount}%\nOFF";
            LabelPriceNew.text = new_ == null ? "N/A" : new_.GetPriceString();
            LabelPriceOld.text = old == null ? "N/A" : old.GetPriceString();
        }

        [UICallback]
        public void OnBuyClick()
        {
            OnBuyClick(_offer);
        }
    }
}
