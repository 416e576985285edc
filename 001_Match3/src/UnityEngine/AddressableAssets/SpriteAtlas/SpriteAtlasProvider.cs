// The studio's sprite atlas providers (UnityEngine.AddressableAssets.SpriteAtlas): content packages
// register a provider under their id; Preload(id) loads the atlases of every provider registered with that id and
// is Ready with them (at once and empty when none is registered).
using System.Collections.Generic;

namespace UnityEngine.AddressableAssets.SpriteAtlas
{
    public interface IAtlasProvider
    {
        string ID { get; }
        AsyncAwait<global::UnityEngine.U2D.SpriteAtlas> Preload();
    }

    public class SpriteAtlasProvider
    {
        private readonly List<IAtlasProvider> _providers = new List<IAtlasProvider>();

        public static SpriteAtlasProvider Instance { get; } = new SpriteAtlasProvider();

        public void RegisterProvider(IAtlasProvider provider)
        {
            _providers.RemoveAll(p => p.ID == provider.ID);
            _providers.Add(provider);
        }

        public AsyncAwait<global::UnityEngine.U2D.SpriteAtlas> Preload(string id)
        {
            var all = new AsyncAwait<global::UnityEngine.U2D.SpriteAtlas>();
            foreach (var provider in _providers)
                if (provider.ID == id) all.Add(provider.Preload());
            return all.Await();
        }
    }
}
