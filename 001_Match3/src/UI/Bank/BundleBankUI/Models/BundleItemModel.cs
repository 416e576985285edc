/*
 * One reward line inside a bundle tile: an atlas icon id and already-localized text.
 */
using System;

namespace UI.Bank.BundleBankUI.Models {
    [Serializable]
    public class BundleItemModel : BundleElementBankModel {
        public string IconId;
        public string Text;
    }
}
