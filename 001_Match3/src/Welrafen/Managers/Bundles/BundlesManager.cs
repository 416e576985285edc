/*
 * Static registry of bundle loaders, one per id, matched with Equals so the id type decides what
 * counts as the same bundle. Loaders are created and registered before they load. Callers
 * configure the returned builder and call LoadAsync themselves. Removal disposes a loader first,
 * and the events report additions and removals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Welrafen.Managers.Bundles
{
    public static class BundlesManager
    {
        private static readonly List<IBundleLoader> _loaders = new List<IBundleLoader>();
        public static Action<IBundleLoader> OnNewLoaderAdded;
        public static Action OnLoaderRemoved;
        public static Action OnLoadersRemoved;
        
        public static IBundleLoaderBuilder CreateLoaderBuilder<T>(IBundleID id) where T : IBundleLoader
        {
            if (IsExists(id))
            {
                // Duplicates are judged by Equals. For SimpleBundleID, the same name with another
                // version counts as a separate loader.
                throw new Exception("Bundle with id" + id + " already loaded!");
            }

            // T needs a public constructor taking the id as its one argument. The result is
            // returned as a builder, which is null if T does not implement IBundleLoaderBuilder.
            var loader = (IBundleLoader) Activator.CreateInstance(typeof(T), new object[] {id});
            _loaders.Add(loader);

            OnNewLoaderAdded?.Invoke(loader);
            
            return loader as IBundleLoaderBuilder;
        }

        public static bool IsCached(IBundleID id)
        {
            if (Caching.ready)
            {
                // Asks Unity's cache for every version stored under the bundle name. The answer is
                // false while caching is not ready.
                var hashes = new List<Hash128>();
                Caching.GetCachedVersions(id.Name, hashes);

                if (hashes.Count > 0)
                {
                    Debug.Log("Bundle " + id.Name + " cached count:" + hashes.Count);
                    return true;
                }
            }
            
            return false;
        }

        private static bool IsExists(IBundleID id)
        {
            return _loaders.Exists(l => Equals(l.ID, id));
        }

        public static IBundleLoader GetLoaded(IBundleID id)
        {
            return _loaders.Find(l => Equals(l.ID, id));
        }

        public static bool DisposeLoader(IBundleLoader loader)
        {
            return loader != null && DisposeLoader(loader.ID);
        }

        public static bool DisposeLoader(IBundleID id)
        {
            if (id == null)
            {
                return false;
            }
            // A matching loader that does not implement IDisposable is neither disposed nor
            // removed, and false is returned.
            var toDispose = _loaders.Find(l => Equals(l.ID, id)) as IDisposable;
            if (toDispose != null)
            {
                toDispose.Dispose();
                _loaders.Remove((IBundleLoader) toDispose);
                OnLoaderRemoved?.Invoke();
                return true;
            }

            return false;
        }

        public static bool ClearAllCacheForBundle(string bundleName)
        {
            if (Caching.ready)
            {
                return Caching.ClearAllCachedVersions(bundleName);
            }

            Debug.Log("Caching is not ready");
            return false;
        }

        public static List<IBundleLoader> GetLoaders()
        {
            // Returns a copy, so callers can dispose loaders while iterating it.
            return _loaders.AsReadOnly().ToList();
        }

        public static void ReloadLoader(IBundleLoader loader)
        {
            // Only failed or never-started loaders are restarted.
            if (loader.LoadState == BundleLoaderState.Loaded || 
                loader.LoadState == BundleLoaderState.Loading)
            {
                return;
            }
            
            ((IBundleLoaderBuilder) loader).LoadAsync();
        }

        public static void Dispose()
        {
            foreach (var loader in _loaders)
            {
                ((IDisposable) loader).Dispose();
            }
            
            // Fires before Clear, so handlers still see the disposed loaders through GetLoaders.
            OnLoadersRemoved?.Invoke();
            _loaders.Clear();
        }
    }
}
