/*
 * List view for the simple bundle row; it picks the gold prefab or the more-offers prefab for each
 * model by its type.
 */
using System;
using System.Collections.Generic;
using UI.Bank.BundleBankUI.Models;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.Components;

namespace UI.Bank.ExpeditionsBundleBank.Views
{
    public class SimpleBundlesView : ListView
    {
        public AssetReference GoldPrefab;
        public AssetReference MoreOffersPrefab;

        /// <summary>
        /// MoreOfferModel is checked before GoldModel. Any other model type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public AssetReference GetRenderer(object model)
        {
            if (model is MoreOfferModel) { return MoreOffersPrefab; }
            if (model is GoldModel) { return GoldPrefab; }
            throw new ArgumentOutOfRangeException();
        }
        
        public AsyncAwait<GameObject> Initialize(List<SimpleBundleModel> models)
        {
            return Spawn<SimpleBundleModel, ViewBase>(models, GetRenderer);
        }
    }
}
