/*
 * Loads sprite atlases through Addressables for content whose asset locations are known. The
 * constructor keeps only locations ending in ".spriteatlas" and strips that extension, for both
 * the full list and an optional preload list. An atlas is found by name suffix:
 * "Events/X/Main.spriteatlas" is stored as "Events/X/Main" and matches the request "Main". Provide
 * loads one atlas on demand, and Preload loads the whole preload list together.
 */
using Weldavo.Core.Extensions;
using System.Collections.Generic;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.SpriteAtlas;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.U2D;

namespace LoadableContent.Core
{
    public class ContentAtlasProvider : IAtlasProvider
    {
        const string ATLAS_EXTENSION = ".spriteatlas";

        public string ID { get; }

        readonly IEnumerable<string> _locations;
        readonly IEnumerable<string> _preloaded;

        public ContentAtlasProvider(string id, IEnumerable<string> locations, IEnumerable<string> preloaded = null)
        {
            ID = id;
            _locations = locations.Where(location => location.EndsWith(ATLAS_EXTENSION)).Select(str => str.Replace(ATLAS_EXTENSION, ""));
            _preloaded = preloaded?.Where(location => location.EndsWith(ATLAS_EXTENSION)).Select(str => str.Replace(ATLAS_EXTENSION, ""));
        }

        /// <summary>
        /// Matches on "/" plus the name, so "Main" does not match "…/SubMain". Returns null when no
        /// location matches.
        /// </summary>
        string GetLocation(string atlas)
        {
            return _locations.FirstOrDefault(l => l.EndsWith("/" + atlas));
        }

        public bool CanProvide(string atlas)
        {
            return !string.IsNullOrEmpty(GetLocation(atlas));
        }

        AsyncOperationHandle<SpriteAtlas> LoadAtlas(string location)
        {
            return Addressables.LoadAssetAsync<SpriteAtlas>(location + ATLAS_EXTENSION);
        }

        /// <summary>
        /// Does nothing and never calls the callback when the atlas is unknown. The handle is
        /// released right after the callback returns.
        /// </summary>
        public void Provide(string atlas, System.Action<SpriteAtlas> callback)
        {
            var location = GetLocation(atlas);
            if (!string.IsNullOrEmpty(location))
            {
                LoadAtlas(location).Completed += handle =>
                {
                    callback.Invoke(handle.Result);
                    Addressables.Release(handle);
                };
            }
        }

        /// <summary>
        /// With no preload list, awaits an empty set of loads.
        /// </summary>
        public AsyncAwait<SpriteAtlas> Preload()
        {
            var async = new AsyncAwait<SpriteAtlas>();
            if (_preloaded != null)
            {
                foreach (var location in _preloaded)
                {
                    async.Add(LoadAtlas(location));
                }
            }
            return async.Await();
        }
    }
}
