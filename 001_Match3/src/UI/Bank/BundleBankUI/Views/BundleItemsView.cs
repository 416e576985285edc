/*
 * Fills a list of reward-line views through ListView.Set, with one view per BundleItemModel, each
 * initialized from its matching model.
 */
using System.Collections.Generic;
using Weldavo.Core;
using UI.Bank.BundleBankUI.Models;

namespace UI.Bank.BundleBankUI.Views {
    public class BundleItemsView : ListView<BundleItemView> {
        public void Initialize(List<BundleItemModel> models) {
            Set(models, OnListElement);
        }

        private void OnListElement(BundleItemModel model, int index, BundleItemView view) {
            view.Initialize(model);
        }
    }
}
