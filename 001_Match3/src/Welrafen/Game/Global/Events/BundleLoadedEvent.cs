/*
 * UI event that carries a bundle loader in a readonly field set by its constructor.
 */
using Welrafen.Managers.Bundles;
using Events.UIEvents;

namespace Welrafen.Game.Global.Events
{
    public class BundleLoadedEvent : UIEventBase
    {
        public readonly IBundleLoader Loader;
        
        public BundleLoadedEvent(IBundleLoader loader)
        {
            Loader = loader;
        }
    }
}
