/*
 * UI event that carries a bundle loader. The loader is set once in the constructor and exposed
 * read-only as Loader.
 */
using Welrafen.Managers.Bundles;
using Events.UIEvents;

namespace Welrafen.Game.Global.Events
{
    public class BundleProgressEvent : UIEventBase
    {
        private IBundleLoader _loader;

        public BundleProgressEvent(IBundleLoader loader)
        {
            _loader = loader;
        }

        public IBundleLoader Loader => _loader;
    }
}
