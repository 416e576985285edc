/*
 * Loads a bundle from the server like its base, but can switch to the copy in StreamingAssets in
 * two cases. The first is after the manifest step, when no manifest info is stored and no cached
 * version exists. The second is when a server load has failed with no retries left. The flag is
 * never cleared once set, so later loads on this loader also use the local file.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Welrafen.Managers.Bundles.BundleLoaders
{
    public class StreamingAssetsBundleLoader : BaseBundleLoader
    {
        protected bool _needLoadFromStreamingAssets;
        
        public StreamingAssetsBundleLoader(IBundleID id) : base(id)
        {
        }
        
        protected override void OnManifestBundleLoadedHandler()
        {
            if (_needLoadFromStreamingAssets == true)
                return;
            
            var bundleInfo = BundlesManifestManager.GetInfo(this.ID.Name);
            var isCached = BundlesManifestManager.IsCached(ID);

            _needLoadFromStreamingAssets = bundleInfo.IsEmpty && isCached == false;

            if (_needLoadFromStreamingAssets)
            {
                Debug.Log($"Start load bundle from streaming assets{ID}\n{bundleInfo}");
            }
        }
        
        /// <summary>
        /// If loading from server error occured, try load from streaming assets
        /// </summary>
        protected override void OnBundleLoadComplete()
        {
            // Example with one retry: the first failure starts a retry, and the state is already
            // Loading here, so nothing happens. The second failure leaves 0 attempts and
            // LoadFailed, so the local load starts, and that load gets no retries.
            if (_needLoadFromStreamingAssets == false && Atempts == 0 && LoadState == BundleLoaderState.LoadFailed)
            {
                _needLoadFromStreamingAssets = true;
                Debug.Log($"Start load bundle from streaming assets{ID}");
                LoadAsync();
            }
        }

        protected override UnityWebRequest CreateRequest()
        {
            if (_needLoadFromStreamingAssets == true)
            {
                // The local request passes no hash or CRC, unlike the server request.
                var request = UnityWebRequestAssetBundle.GetAssetBundle(GetStreamingAssetsPath());
                request.disposeDownloadHandlerOnDispose = true;
                request.chunkedTransfer = false;
                return request;
            }

            return base.CreateRequest();
        }

        protected string GetStreamingAssetsPath()
        {
            return Application.streamingAssetsPath + "/" + this.ID.Name;
        }
    }
}
