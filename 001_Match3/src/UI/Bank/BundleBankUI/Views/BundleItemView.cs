/*
 * Shows one bundle reward line by setting its atlas image from the icon id and its text.
 */
using Weldavo.Core.Common;
using TMPro;
using UI.Bank.BundleBankUI.Models;

namespace UI.Bank.BundleBankUI.Views {
    public class BundleItemView : ImageAndTextView {
        public void Initialize(BundleItemModel model) {
            SetImageFromAtlas(model.IconId);
            SetText(model.Text);
        }
    }
}
