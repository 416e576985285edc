/*
 * Standard loader whose constructor casts the id, so only WorldBundleId ids are accepted.
 */
namespace Welrafen.Managers.Bundles.BundleLoaders
{
	public class WorldBundleLoader : BaseBundleLoader
	{
		private WorldBundleId _id;
		
		public WorldBundleLoader(IBundleID id) : base(id)
		{
			_id = (WorldBundleId)id;
		}
	}
}
