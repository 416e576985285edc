/*
 * List view that spawns the bank bundle cards. It picks the prefab for each model by the model's
 * runtime type and returns the AsyncAwait from the base Spawn.
 */
using System;
using System.Collections.Generic;
using UI.Bank.BundleBankUI.Models;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.Components;

namespace UI.Bank.ExpeditionsBundleBank.Views
{
    public class BundlesView : ListView
    {
        public AssetReference BundlePrefab;
        public AssetReference FreeSubscriptionPrefab;
        public AssetReference SubscriptionPrefab;

        public AsyncAwait<GameObject> Initialize(List<BundleElementBankModel> models)
        {
            return Spawn<BundleElementBankModel, ViewBase>(models, SourceGetter);
        }

        /// <summary>
        /// The checks run in order: BundleModel, then FreeSubscriptionModel, then
        /// SubscriptionModel. Any other type throws, so a new model type needs its own branch and
        /// prefab.
        /// </summary>
        private AssetReference SourceGetter(object model)
        {
            if (model is BundleModel) { return BundlePrefab; }
            if (model is FreeSubscriptionModel) { return FreeSubscriptionPrefab; }
            if (model is SubscriptionModel) { return SubscriptionPrefab; }
            throw new ArgumentOutOfRangeException();
        }
    }
}
