/*
 * Downloads a content catalog for one model, registers it with Addressables, then loads the
 * model's config and any extra assets the model asks for. It reports the outcome once, through a
 * success or a failure callback. Control runs LoadContent, then LoadCatalog (waiting for
 * Addressables initialization when needed), then OnContentCatalogLoaded, Initialize and
 * OnConfigLoaded, and each step is asynchronous. A downloaded catalog is cached in persistent
 * storage and the cached file is what gets loaded, so going offline or a failed download still
 * works if an earlier run saved one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LoadableContent.Core.Manifest;
using LoadableContent.Core.Manifest.Entries;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using Utils;

namespace LoadableContent.Core
{
    public class ContentLoader
    {
        private readonly GameSession _session;
        private readonly LCModel _model;
        private System.Action<LCModel> _onContentLoadingSuccess;
        private System.Action<LCModel> _onContentLoadingFailure;

        public ContentLoader(GameSession session, LCModel model)
        {
            _session = session;
            _model = model;
        }

        /// <summary>
        /// The callbacks receive the model given to the constructor. All three paths (download
        /// succeeded, failed or skipped) end in LoadCatalog.
        /// </summary>
        public void LoadContent(System.Action<LCModel> onSuccess, System.Action<LCModel> onFailure)
        {
            _onContentLoadingSuccess = onSuccess;
            _onContentLoadingFailure = onFailure;
        
            if (DeviceManager.IsNetworkReachable)
            {
                Debug.Log($"Content Loader: Load catalog for {_model.ID} started, network is reachable");
                new CatalogLoader(_session, _model).Load((Result result) =>
                {
                    // Catalog and hash go into the per-template folder that LoadCatalog reads
                    // from. For example, TemplateID "T1" gives
                    // special_events_data/T1/catalog.json.
                    FileStorageUtils.SaveFileToPersistent($"special_events_data/{_model.TemplateID}", "catalog.json", result.Catalog);
                    FileStorageUtils.SaveFileToPersistent($"special_events_data/{_model.TemplateID}", "catalog.hash", result.Hash);
                
                    LoadCatalog();
                }, (Result result) =>
                {
                    // A failed download falls back to whatever catalog an earlier run cached.
                    LoadCatalog();
                });
            }
            else
            {
                Debug.Log($"Content Loader: Load catalog for {_model.ID} skipped, network is NOT reachable");
                LoadCatalog();
            }
        }

        private void LoadCatalog()
        {
            // A catalog is not loaded before Addressables has initialized; the load is deferred by
            // hooking Completed. When initialization is already done, the overload runs at once
            // with a default handle, since its parameter only lets it match the Completed
            // signature.
            switch (Addressables.InitializationOperation.IsDone)
            {
                case true:
                    LoadCatalog(default);
                    break;
                default:
                    Addressables.InitializationOperation.Completed += LoadCatalog;
                    break;
            }
        }

        private void LoadCatalog(AsyncOperationHandle<IResourceLocator> handle)
        {
            // This is the same folder and file name as the save in LoadContent. A missing file
            // means no run has stored a catalog, which ends the load as a failure.
            string path = $"{Application.persistentDataPath}/special_events_data/{_model.TemplateID}/catalog.json";
        
            if (File.Exists(path))
            {
                Debug.Log($"Content Loader: catalog for {_model.ID} exists");
                Addressables.LoadContentCatalogAsync(path).Completed += OnContentCatalogLoaded;
            }
            else
            {
                Debug.Log($"Content Loader: catalog for {_model.ID} does NOT exist");
                OnContentLoadingFailure();
            }
        }

        private void OnContentCatalogLoaded(AsyncOperationHandle<IResourceLocator> handle)
        {
            Debug.Log($"Content Loader: catalog for {_model.ID} loaded - {handle.Result}. Locator amount: {Addressables.ResourceLocators.Count}");
            // A null locator is skipped but Initialize still runs. Its lookup then fails unless
            // another registered locator knows the template.
            if (handle.Result != null)
            {
                Addressables.ResourceLocators.Add(handle.Result);
            }

            Initialize();
        }

        private void Initialize()
        {
            Debug.Log($"Content Loader: Resource initialization for {_model.ID} began");
        

            // Without locations for the template key the content cannot be used, so loading stops
            // here.
            IList<string> locations = Locate(_model.TemplateID);
            if (locations == null)
            {
                OnContentLoadingFailure();
                return;
            }
        
            // The atlas provider gets the template locations plus those for TemplateID + "Atlas",
            // which are null if no locator resolves that key.
            UnityEngine.AddressableAssets.SpriteAtlas.SpriteAtlasProvider.Instance.RegisterProvider(new ContentAtlasProvider(_model.ID,
                locations,
                Locate(_model.TemplateID + "Atlas")
            ));
        
            // Example: Type "tournament_offer" with TemplateID "T1" loads
            // Assets/Events/Tournament/T1/Configs/TournamentConfig.asset. A Type missing from
            // LCConst.NAMES throws KeyNotFoundException here.
            Addressables
                .LoadAssetAsync<LCConfig>($"Assets/Events/{LCConst.NAMES[_model.Type]}/{_model.TemplateID}/Configs/{LCConst.NAMES[_model.Type]}Config.asset")
                .Completed += OnConfigLoaded;
        }
    
        /// <summary>
        /// Scans the registered locators in order, stops at the first one that resolves key, and
        /// maps its locations to their internal ids.
        /// </summary>
        private static IList<string> Locate(string key)
        {
            IList<IResourceLocation> locations = null;
            foreach (IResourceLocator locator in Addressables.ResourceLocators)
            {
                if (locator.Locate(key, out locations))
                {
                    break;
                }
            }
            
            if (locations == null)
            {
                return null;
            }

            return locations.Select(location => location.InternalId).ToList();
        }
    
        private void OnConfigLoaded(AsyncOperationHandle<LCConfig> operation)
        {
            if (operation.Result == null)
            {
                OnContentLoadingFailure();
                return;
            }

            // The model maps asset keys to the handlers that consume each loaded asset. Null or
            // empty means it needs nothing more, so success is reported at once.
            Dictionary<object, System.Action<AsyncOperationHandle<object>>> dict = _model.Initialize(operation.Result);
            if (dict == null || dict.Count == 0)
            {
                OnContentLoadingSuccess();
            }
            else
            {
                // Each handle gets its own handler and joins the awaiter, whose Ready reports all
                // results. A single null result fails the whole load.
                AsyncAwait<object> awaiter = new AsyncAwait<object>();
                foreach (object key in dict.Keys)
                {
                    AsyncOperationHandle<object> handle = Addressables.LoadAssetAsync<object>(key);
                    handle.Completed += dict[key];
                    awaiter.Add(handle);
                }
                
                awaiter.Ready += (IList<object> assets)
                    => {
                        if (assets != null && assets.All(o => o != null))
                        {
                            OnContentLoadingSuccess();
                        }
                        else
                        {
                            OnContentLoadingFailure();
                        }
                    };
                
                awaiter.Await();
            }
        }

        /// <summary>
        /// Both callbacks are cleared after either outcome, so one LoadContent call reports at most
        /// once.
        /// </summary>
        private void OnContentLoadingSuccess()
        {
            _onContentLoadingSuccess?.Invoke(_model);
            _onContentLoadingSuccess = null;
            _onContentLoadingFailure = null;
        }
    
        private void OnContentLoadingFailure()
        {
            _onContentLoadingFailure?.Invoke(_model);
            _onContentLoadingSuccess = null;
            _onContentLoadingFailure = null;
        }
    }
}
