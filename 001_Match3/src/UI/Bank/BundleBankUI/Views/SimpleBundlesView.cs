/*
 * Fills the simple-tile area, choosing MoreOffersPrefab or GoldPrefab by model type and then
 * initializing the matching view.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using UI.Bank.BundleBankUI.Models;

namespace UI.Bank.BundleBankUI.Views {
    public class SimpleBundlesView : ListView<ViewBase> {
        public GoldView GoldPrefab;
        public MoreOffersView MoreOffersPrefab;
        
        public void Initialize(List<SimpleBundleModel> models) {
            // Tiles appear in list order, which BundleBankModel has already rearranged into rows,
            // with the more-offers tile appended last by the window.
            Set(models, model => {
                switch (model) {
                    case MoreOfferModel _: {
                        return MoreOffersPrefab;
                    }
                    case GoldModel _: {
                        return GoldPrefab;
                    }
                }
            
                // Any model other than MoreOfferModel or GoldModel throws, both when choosing the
                // prefab and when initializing the view.
                throw new ArgumentOutOfRangeException();
            }, (model, i, view) => {
                switch (model) {
                    case GoldModel _: {
                        (view as GoldView)?.Initialize(model as GoldModel);
                        break;
                    }
                    case MoreOfferModel _: {
                        (view as MoreOffersView)?.Initialize(model as MoreOfferModel);
                        break;
                    }
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });
        }
    }
}
