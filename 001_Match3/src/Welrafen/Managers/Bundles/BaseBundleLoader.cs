/*
 * Downloads one asset bundle in a coroutine wrapped as a UniRx observable. It first fetches the
 * bundle's text manifest so BundlesManifestManager holds the CRC and hash that CreateRequest then
 * uses for a cached download. Builder setters configure callbacks, retries and dispose behaviour
 * before LoadAsync is called. Once Loaded, synchronous and asynchronous accessors read assets from
 * the held AssetBundle. A failed attempt is retried after a one-second pause while attempts
 * remain. Virtual hooks let subclasses act before start, after the manifest, on load, after each
 * attempt and on dispose. Dispose aborts, unloads and optionally clears the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

namespace Welrafen.Managers.Bundles
{
    public abstract class BaseBundleLoader : IBundleLoader, IBundleLoaderBuilder, IDisposable
    {
        private const int DefaultAttemptsCount = 1;
        /// <summary>
        /// Pause in seconds before a failed load is retried.
        /// </summary>
        private const float ReloadTimeoutSeconds = 1f;
        
        /// <summary>
        /// Sending when download progress change
        /// float value 0 to 1 (0-0% 1-100%)
        /// </summary>
        private Action<float> _onProgress;

        /// <summary>
        /// Sending when bundle load fully complete
        /// </summary>
        private Action<IBundleLoader> _onComplete;
        
        /// <summary>
        /// Call when bundle load fail
        /// </summary>
        private Action _onFailed;
        
        /// <summary>
        /// When set, Dispose also removes the cached copy of this bundle whose hash matches the one
        /// stored in BundlesManifestManager.
        /// </summary>
        private bool _deleteCacheOnDispose;
        private bool _unloadAllUnloadedOnDispose;
        /// <summary>
        /// Retries left after a failed load. TryLoadAgain decrements it, and success and Dispose
        /// reset it to 0. Example: set to 2, three failures in a row give three loads in total
        /// before giving up.
        /// </summary>
        private int _reloadAtempts;

        private IBundleID _bundleID;
        private AssetBundle _assetBundle;
        private BundleLoaderState _loadState;
        /// <summary>
        /// Set once any asset has been taken from the bundle. Dispose uses it to choose how the
        /// bundle is unloaded.
        /// </summary>
        private bool _hasLoadedFromBundle;
        /// <summary>
        /// Holds the running load subscription and pending async asset loads. It is created on
        /// demand and is disposed and nulled after every load attempt and on Dispose.
        /// </summary>
        private CompositeDisposable _disposable;
        /// <summary>
        /// Download request of the current attempt; null between attempts.
        /// </summary>
        private UnityWebRequest _request;
        private float _loadingProgress;

        public IBundleID ID
        {
            get { return _bundleID; }
        }

        public BundleLoaderState LoadState
        {
            get { return _loadState; }
        }

        public float LoadingProgress
        {
            get { return _loadingProgress; }
        }

        public int Atempts
        {
            get { return _reloadAtempts; }
        }

        protected BaseBundleLoader(IBundleID id)
        {
            _bundleID = id;
        }
        
        /// <summary>
        /// Each setter returns this so calls can be chained before LoadAsync, and each call
        /// overwrites the previous value, callbacks included.
        /// </summary>
        public IBundleLoaderBuilder SetDeleteCacheOnDispose(bool value)
        {
            _deleteCacheOnDispose = value;
            return this;
        }

        public IBundleLoaderBuilder SetReloadAttempts(int value)
        {
            _reloadAtempts = value;
            return this;
        }

        public IBundleLoaderBuilder SetUnloadUnloadedOnDispose(bool value)
        {
            _unloadAllUnloadedOnDispose = value;
            return this;
        }

        public IBundleLoaderBuilder SetOnComplete(Action<IBundleLoader> callback)
        {
            _onComplete = callback;
            return this;
        }

        public IBundleLoaderBuilder SetOnFail(Action callback)
        {
            _onFailed = callback;
            return this;
        }

        public IBundleLoaderBuilder SetOnProgress(Action<float> callback)
        {
            _onProgress = callback;
            return this;
        }

        /// <summary>
        /// Returns null instead of throwing when the bundle is not loaded. With log true, every
        /// name is also written to the console.
        /// </summary>
        public string[] GetAllAssetNames(bool log = true)
        {
            if (_loadState != BundleLoaderState.Loaded)
                return null;

            var allAssetNames = _assetBundle.GetAllAssetNames();
            if (log == true)
            {
                Debug.Log($"Bundle {_bundleID} assets list:");
                foreach (var assetName in allAssetNames)
                {
                    Debug.Log(assetName);
                }
            }

            return allAssetNames;
        }

        public bool HasAsset(string name)
        {
            if (_loadState != BundleLoaderState.Loaded)
            {
                Debug.LogWarning($"Bundle {_bundleID}Not Loaded!");
                return false;
            }
            
            return _assetBundle.Contains(name);
        }

        public T[] LoadAllAssets<T>() where T : UnityEngine.Object
        {
            if (_loadState != BundleLoaderState.Loaded)
                throw new Exception($"Bundle {_bundleID}Not Loaded!");

            // Marking this means Dispose keeps these objects alive when unloading, unless
            // unload-all was requested.
            _hasLoadedFromBundle = true;
            return _assetBundle.LoadAllAssets<T>();
        }

        public T LoadAsset<T>(string name) where T : UnityEngine.Object
        {
            if (_loadState != BundleLoaderState.Loaded)
                throw new Exception($"Bundle {_bundleID}Not Loaded!");
            
            // A missing name throws here instead of reaching AssetBundle.LoadAsset.
            if (!_assetBundle.Contains(name))
                throw new Exception("Asset with name " + name + " in bundle not exist!" + _assetBundle.name);

            _hasLoadedFromBundle = true;
            return _assetBundle.LoadAsset<T>(name);
        }

        public void LoadAllAssetsAsync<T>(Action<T[]> callback) where T : UnityEngine.Object
        {
            if (_loadState != BundleLoaderState.Loaded)
                throw new Exception($"Bundle {_bundleID}Not Loaded!");
            
            // Created lazily because the set is null both before the first load and after each
            // load attempt ends.
            _disposable = _disposable ?? new CompositeDisposable();
            IDisposable subscription = null;
            subscription = _assetBundle.LoadAllAssetsAsync<T>()
                .AsAsyncOperationObservable()
                .Subscribe((request) =>
                {
                    // The subscription leaves the shared set once its result arrives. The null
                    // check covers a result delivered before Subscribe has returned the
                    // subscription.
                    if (subscription != null) _disposable?.Remove(subscription);
                    
                    if (request.isDone && request.allAssets != null)
                    {
                        _hasLoadedFromBundle = true;
                        Debug.LogWarning("Assets loaded from" + _bundleID);
                    }
                    
                    // The callback always runs, with the cast array or null; the error handler
                    // below also passes null.
                    callback.Invoke(request.allAssets?.Cast<T>().ToArray());
                }, (error) =>
                {
                    if (subscription != null) _disposable?.Remove(subscription);
                    Debug.LogWarning("Load assets from " + _bundleID + " error:" + error.Message);
                    callback.Invoke(null);
                })
                .AddTo(_disposable);
        }

        public void LoadAssetAsync<T>(string name, Action<T> callback) where T : UnityEngine.Object
        {
            if (_loadState != BundleLoaderState.Loaded)
                throw new Exception($"Bundle {_bundleID}Not Loaded!");

            _disposable = _disposable ?? new CompositeDisposable();
            IDisposable subscription = null;
            subscription = _assetBundle.LoadAssetAsync<T>(name)
                .AsAsyncOperationObservable()
                .Subscribe((request) =>
                {
                    if (subscription != null) _disposable?.Remove(subscription);
                    
                    if (request.isDone && request.asset != null)
                    {
                        _hasLoadedFromBundle = true;
                        Debug.LogWarning("Asset loaded from" + _bundleID + " with name: " + name);
                    }
                    
                    // A missing asset reaches the callback as null.
                    callback.Invoke((T) request.asset);
                }, (error) =>
                {
                    if (subscription != null) _disposable?.Remove(subscription);
                    Debug.LogWarning("Load asset from " + _bundleID + " error:" + error.Message);
                    callback.Invoke(null);
                })
                .AddTo(_disposable);
        }

        public void LoadAsync()
        {
            // An already Loaded bundle only logs, and a Loading one throws. A LoadFailed or
            // never-started loader may start again.
            if (_loadState != BundleLoaderState.Loaded)
            {
                if (_loadState == BundleLoaderState.Loading)
                {
                    throw new Exception($"Bundle: {_bundleID} already start loading!");
                }
                
                _loadState = BundleLoaderState.Loading;
                if (_bundleID == null || _bundleID.IsValid() == false)
                {
                    throw new Exception("BundleId not set for BundlerLoader");
                }
                
                _disposable = _disposable ?? new CompositeDisposable();
                
                // Hook for subclasses, run before the coroutine starts and before the manifest is
                // requested.
                OnBundlePreStart();
                
                // The coroutine's subscription is held in _disposable, so disposing that set
                // cancels it.
                Observable.FromCoroutine((() => LoadCorotine()))
                    .Subscribe(unit =>
                    {
                        // called when successful
                    }, ex =>
                    {
                        // An exception from the coroutine marks the load failed and releases the
                        // request and subscriptions. It is then rethrown with its original stack
                        // trace via ExceptionDispatchInfo.
                        _loadState = BundleLoaderState.LoadFailed;

                        if (_request != null)
                        {
                            _request.Dispose();
                            _request = null;
                        }

                        _disposable.Dispose();
                        _disposable = null;

                        // if something went wrong, handle the error here
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    })
                    .AddTo(_disposable);
            }
            else
            {
                Debug.LogFormat("Bundle with id:{0} already loaded!", _bundleID);
            }
        }

        protected virtual void OnBundlePreStart()
        {
            
        }

        protected virtual void OnManifestBundleLoadedHandler()
        {
            
        }
        
        private IEnumerator LoadManifestRoutine()
        {
            // The text manifest sits beside the bundle; for example, URI "bundles/" and name "ui"
            // give "bundles/ui.manifest".
            UnityWebRequest request =
                UnityWebRequest.Get(_bundleID.GetURI() + _bundleID.Name + ".manifest");
            request.disposeDownloadHandlerOnDispose = true;
            request.chunkedTransfer = false;
            yield return request.SendWebRequest();
            // A failed manifest request only logs. The bundle request still follows, using
            // whatever info was stored before.
            if (request.isHttpError || request.isNetworkError)
            {
                Debug.LogError("Bundle " + _bundleID.Name + " manifest not loaded, error:" + request.error);
            }
            else
            {
                // The CRC and hash stored here are what CreateRequest reads next, which is why the
                // manifest is fetched first.
                BundlesManifestManager.UpdateInfo(_bundleID, request.downloadHandler.text);
                BundlesManifestManager.Save();
            }
            
            request.Dispose();
            // Called on success and failure alike, after the request has been released.
            OnManifestBundleLoadedHandler();
            yield return null;
        }
        
        private IEnumerator LoadCorotine()
        {
            yield return LoadManifestRoutine();
            _request = CreateRequest();
            UnityWebRequestAsyncOperation op = _request.SendWebRequest();
            while (!op.isDone)
            {
                // A progress of -1 is skipped. Other values are forwarded about every 0.1 seconds
                // until the request finishes.
                if (op.progress != -1f)
                {
                    _loadingProgress = op.progress;
                    _onProgress?.Invoke(_loadingProgress);
                }

                yield return new WaitForSeconds(0.1f);
            }

            bool tryReload = false;
            
            if (_request.isNetworkError || _request.isHttpError)
            {
                Debug.LogWarningFormat("BundleLoader network load error:{0} for id:{1} load from uri: {2}", _request.error, _bundleID.Name, _bundleID.GetURI());
                _loadState = BundleLoaderState.LoadFailed;
                // The failure callback fires on every failed attempt, including ones followed by a
                // retry, because callbacks are cleared only after success or on Dispose.
                _onFailed?.Invoke();

                tryReload = _reloadAtempts > 0;
            }
            else
            {
                AssetBundle assetBundle = DownloadHandlerAssetBundle.GetContent(_request);
                if (assetBundle != null)
                {
                    _loadState = BundleLoaderState.Loaded;
                    _reloadAtempts = 0;
                    // OnBundleLoaded stores the bundle. Overrides must call base, or the asset
                    // accessors will find no bundle.
                    OnBundleLoaded(assetBundle);
                    Debug.Log($"Bundle Loaded: {_bundleID.Name} info: {BundlesManifestManager.GetInfo(_bundleID.Name)}");
                    _loadingProgress = 1f;
                    _onProgress?.Invoke(_loadingProgress);
                }
                else
                {
                    _loadState = BundleLoaderState.LoadFailed;
                    Debug.LogError("BundleLoader load error: Bundle is Null, for id:" + _bundleID.Name);
                    _onFailed?.Invoke();
                    tryReload = _reloadAtempts > 0;
                }
            }

            if (_loadState == BundleLoaderState.Loaded)
            {
                // onComplete runs once, then all callbacks are dropped, so a later reload of this
                // loader calls none of them.
                _onComplete?.Invoke(this);
                DisposeCallbacks();
            }
            
            _request.Dispose();
            _request = null;

            // The set is disposed before TryLoadAgain because LoadAsync builds a fresh one.
            // Disposing it afterwards would tear down the new attempt's subscription.
            if (tryReload)
            {
                yield return new WaitForSeconds(ReloadTimeoutSeconds);
                _disposable.Dispose();
                _disposable = null;
                TryLoadAgain();
            }
            else
            {
                _disposable.Dispose();
                _disposable = null;
            }
            
            // Runs after every attempt. When a retry has just been started, LoadAsync has already
            // set the state to Loading.
            OnBundleLoadComplete();

            yield return null;
        }

        protected virtual void OnBundleLoadComplete()
        {
        }

        private void TryLoadAgain()
        {
            // Only a failed load is retried, and the log shows the count before it is decremented.
            if (_loadState == BundleLoaderState.LoadFailed)
            {
                Debug.LogWarningFormat("BundleLoader start reload, attempt:{0}, for id:{1}", _reloadAtempts.ToString(), _bundleID);
                _reloadAtempts--;
                LoadAsync();
            }
        }

        protected virtual void OnBundleLoaded(AssetBundle bundle)
        {
            _assetBundle = bundle;
        }

        protected virtual UnityWebRequest CreateRequest()
        {
            var bundleInfo = BundlesManifestManager.GetInfo(_bundleID.Name);
            // Hash and CRC come from the stored manifest info. GetInfo returns an empty record
            // rather than null when nothing is stored.
            var request = UnityWebRequestAssetBundle.GetAssetBundle(_bundleID.GetURI() + _bundleID.Name, bundleInfo.GetHash(), bundleInfo.Crc);
            request.disposeDownloadHandlerOnDispose = true;
            request.chunkedTransfer = false;
            return request;
        }

        private void ClearOldCache()
        {
            var bundleInfo = BundlesManifestManager.GetInfo(_bundleID.Name);
            
            // Only the cached version whose hash matches the stored manifest hash is removed.
            if (Caching.ClearCachedVersion(_bundleID.Name, bundleInfo.GetHash()))
            {
                Debug.Log("Bundle " + _bundleID.Name +" cache destroy success!");
            }
            else
            {
                Debug.Log("Bundle " + _bundleID.Name + " cache destroy failed!");
            }
        }

        private void DisposeCallbacks()
        {
            _onComplete = null;
            _onFailed = null;
            _onProgress = null;
        }
        
        public void Dispose()
        {
            // Zeroing retries first keeps a failing load from scheduling another attempt.
            _reloadAtempts = 0;
            if (_loadState == BundleLoaderState.Loading)
            {
                // A download still in flight is stopped before its request is disposed below.
                _request?.Abort();
            }

            _disposable?.Dispose();
            _disposable = null;

            // Subclass hook, run after subscriptions are gone but before the request and bundle
            // are released.
            DisposeInternal();
            DisposeCallbacks();

            if (_request != null)
            {
                _request.Dispose();
                _request = null;
            }
            
            if (_assetBundle != null)
            {
                // Unload(true) also destroys objects taken from the bundle. If no asset was ever
                // loaded, true is passed. If assets were loaded and unload-all is off, false is
                // passed and those objects stay alive.
                _assetBundle.Unload(_hasLoadedFromBundle == false || _unloadAllUnloadedOnDispose);
                _loadState = BundleLoaderState.LoadFailed;

                if (_deleteCacheOnDispose)
                {
                    ClearOldCache();
                }
            }

            _bundleID = null;

            // Releases assets no longer referenced, including those left behind by Unload(false).
            Resources.UnloadUnusedAssets();
        }

        protected virtual void DisposeInternal()
        {
        }
    }
}
