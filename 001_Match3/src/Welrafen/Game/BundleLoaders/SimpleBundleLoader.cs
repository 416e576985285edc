/*
 * Streaming-assets bundle loader that keeps its id cast to SimpleBundleID. The cast gives null
 * when another IBundleID type is passed.
 */
using Welrafen.Managers.Bundles;
using Welrafen.Managers.Bundles.BundleLoaders;

namespace Welrafen.Game.BundleLoaders
{
    public class SimpleBundleLoader : StreamingAssetsBundleLoader
    {
        private SimpleBundleID _id;

        public SimpleBundleLoader(IBundleID id) : base(id)
        {
            _id = id as SimpleBundleID;
        }
    }
}
