/*
 * Populates the large-tile area from a mixed model list. A prefab is picked per model type, and
 * then the matching view class is initialized. Both steps switch over BundleModel,
 * FreeSubscriptionModel and SubscriptionModel in the same way.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using UI.Bank.BundleBankUI.Models;
using UnityEngine;

namespace UI.Bank.BundleBankUI.Views {
    public class BundlesView : ListView<ViewBase> {
        public BundleView BundlePrefab;
        public FreeSubscriptionView FreeSubscriptionPrefab;
        public SubscriptionView SubscriptionPrefab;
        
        public void Initialize(List<BundleElementBankModel> models) {
            Set(models, SourceGetter, OnListElement);
        }

        /// <summary>
        /// Any other model type throws ArgumentOutOfRangeException, so unsupported models stop the
        /// whole list from being filled.
        /// </summary>
        private MonoBehaviour SourceGetter(object model) {
            switch (model) {
                case BundleModel _: {
                    return BundlePrefab;
                }
                case FreeSubscriptionModel _: {
                    return FreeSubscriptionPrefab;
                }
                case SubscriptionModel _: {
                    return SubscriptionPrefab;
                }
            }
            
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// A spawned view that is not of the expected class is skipped silently by the
        /// null-conditional call.
        /// </summary>
        private void OnListElement(BundleElementBankModel model, int index, ViewBase view) {
            switch (model) {
                case BundleModel _: {
                    (view as BundleView)?.Initialize(model as BundleModel);
                    break;
                }
                case FreeSubscriptionModel _: {
                    (view as FreeSubscriptionView)?.Initialize(model as FreeSubscriptionModel);
                    break;
                }
                case SubscriptionModel _: {
                    (view as SubscriptionView)?.Initialize(model as SubscriptionModel);
                    break;
                }
            }
        }
    }
}
