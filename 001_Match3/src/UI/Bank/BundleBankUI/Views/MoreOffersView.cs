/*
 * Tile whose only behaviour is forwarding its click to the model's action.
 */
namespace UI.Bank.BundleBankUI.Views {
    public class MoreOffersView : ViewBase {
        public void Initialize(Models.MoreOfferModel model) {
            SetClickCallback(model.OnClick);
        }
    }
}
