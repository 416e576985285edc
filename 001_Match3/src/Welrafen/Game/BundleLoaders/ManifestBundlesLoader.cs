/*
 * Bundle loader for manifest bundle ids. Loading comes from BaseBundleLoader, and the typed id is
 * also kept here.
 */
using Welrafen.Managers.Bundles;
using Welrafen.Managers.Bundles.BundleLoaders;

namespace Welrafen.Game.BundleLoaders
{
    public class ManifestBundlesLoader : BaseBundleLoader
    {
        private readonly ManifestBundleID _id;

        public ManifestBundlesLoader(ManifestBundleID id) : base(id)
        {
            _id = id;
        }
    }
}
