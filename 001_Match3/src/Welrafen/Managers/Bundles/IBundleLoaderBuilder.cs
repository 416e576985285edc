/*
 * Fluent builder: each setter returns the builder so calls chain, and LoadAsync, returning void,
 * ends the chain and starts loading.
 */
using System;
using UnityEngine;

namespace Welrafen.Managers.Bundles
{
    public interface IBundleLoaderBuilder
    {
        /// <summary>
        /// On success the callback receives the IBundleLoader; the failure callback passes nothing.
        /// </summary>
        IBundleLoaderBuilder SetOnComplete(Action<IBundleLoader> callback);
        IBundleLoaderBuilder SetOnFail(Action callback);
        IBundleLoaderBuilder SetOnProgress(Action<float> callback);
        IBundleLoaderBuilder SetUnloadUnloadedOnDispose(bool value);
        IBundleLoaderBuilder SetDeleteCacheOnDispose(bool value);
        IBundleLoaderBuilder SetReloadAttempts(int value);
        void LoadAsync();
    }
}
