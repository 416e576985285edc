/*
 * Renders a large bundle tile from a BundleModel: the title as a localization key, the atlas icon,
 * the ruby count, the price on the button, the reward lines and the click action.
 */
using Weldavo.Core.ComponentProxy.Common.Buttons;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Common;
using Welrafen.MCMU.GD;
using TMPro;
using UI.Bank.BundleBankUI.Models;

namespace UI.Bank.BundleBankUI.Views {
    public class BundleView : ViewBase {
        public LocalizedTextModule Title;
        public ImageView Icon;
        public TextMeshProUGUI Count;
        public ButtonComponentProxy Button;
        public TextComponentProxy Best;
        public TextComponentProxy Popular;
        public BundleItemsView BundleItemsView;

        public void Initialize(BundleModel model) {
            Title.UpdateKey(model.Title);
            Icon.SetImageFromAtlas(model.IconId);
            Count.text = model.Count.ToString();
            Button.text = model.ButtonText;

            // The badge references are optional; CreateOrDestroy gets true only for the matching
            // offer type, so None, as set on standard bundles, gives false to both.
            if (Best != null) {
                Best.CreateOrDestroy(model.OfferType == BankOfferType.BestValue);
            }
            
            if (Popular != null) {
                Popular.CreateOrDestroy(model.OfferType == BankOfferType.Popular);
            }
            
            BundleItemsView.Initialize(model.Items);
            SetClickCallback(model.OnClick);
        }
    }
}
