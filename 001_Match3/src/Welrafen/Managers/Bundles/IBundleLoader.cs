/*
 * Asset access for a loaded bundle, with synchronous and callback-based loads, name lookups, and
 * attempt count, progress, identity and load state.
 */
using System;
using UnityEngine;

namespace Welrafen.Managers.Bundles
{
    public interface IBundleLoader
    {
        /// <summary>
        /// Type arguments must derive from UnityEngine.Object; the async variants deliver results
        /// through the callback instead of a return value.
        /// </summary>
        void LoadAssetAsync<T>(string name, Action<T> callback) where T : UnityEngine.Object;
        void LoadAllAssetsAsync<T>(Action<T[]> callback) where T : UnityEngine.Object;
        T[] LoadAllAssets<T>() where T : UnityEngine.Object;
        T LoadAsset<T>(string name) where T : UnityEngine.Object;
        bool HasAsset(string name);
        /// <summary>
        /// The log flag defaults to true when omitted.
        /// </summary>
        string[] GetAllAssetNames(bool log = true);
        
        int Atempts { get; }
        float LoadingProgress { get; }
        IBundleID ID { get; }
        BundleLoaderState LoadState { get; }
    }
}
