// Stand-in for Unity's Addressables (UnityEngine.AddressableAssets): loads what the project ships in its Resources
// folder through UnityEngine.Resources (key = path there); a key or location that gives no asset of the asked type
// gives a failed handle (Status Failed, OperationException set, Completed still raised). Loads complete on the next
// engine frame; InitializationOperation is done from the start. Content catalogs are not read.
using System;
using System.Collections.Generic;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly ResourcesLocator _shippedResources = new ResourcesLocator();
        private static readonly HashSet<GameObject> _instances = new HashSet<GameObject>();
        private static AsyncOperationHandle<IResourceLocator> _initialization;

        public static List<IResourceLocator> ResourceLocators { get; } = new List<IResourceLocator> { _shippedResources };

        public static AsyncOperationHandle<IResourceLocator> InitializationOperation
        {
            get
            {
                if (_initialization.Operation == null)
                {
                    var operation = new ResourceOperation<IResourceLocator>();
                    operation.Succeed(_shippedResources);
                    _initialization = operation.Handle;
                }
                return _initialization;
            }
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) =>
            Start<TObject>(operation => operation.Succeed(Load<TObject>(Locate(key), key)));

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(IResourceLocation location) =>
            Start<TObject>(operation => operation.Succeed(Load<TObject>(location, location)));

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback) =>
            Start<IList<TObject>>(operation =>
            {
                if (!LocateAll(key, out var locations)) throw new InvalidKeyException(key, typeof(TObject));
                var assets = new List<TObject>();
                foreach (var location in locations)
                {
                    var asset = Load<TObject>(location, key);
                    assets.Add(asset);
                    callback?.Invoke(asset);
                }
                operation.Succeed(assets);
            });

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false) =>
            Start<GameObject>(operation => operation.Succeed(Track(Object.Instantiate(Load<GameObject>(Locate(key), key), parent, instantiateInWorldSpace))));

        public static AsyncOperationHandle<GameObject> InstantiateAsync(IResourceLocation location, Transform parent = null, bool instantiateInWorldSpace = false) =>
            Start<GameObject>(operation => operation.Succeed(Track(Object.Instantiate(Load<GameObject>(location, location), parent, instantiateInWorldSpace))));

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Vector3 position, Quaternion rotation, Transform parent, bool trackHandle) =>
            Start<GameObject>(operation => operation.Succeed(Track(Object.Instantiate(Load<GameObject>(Locate(key), key), position, rotation, parent))));

        public static AsyncOperationHandle<IResourceLocator> LoadContentCatalogAsync(string catalogPath) =>
            Start<IResourceLocator>(operation =>
                throw new NotSupportedException("Content catalog '" + catalogPath + "' can't be read: the stand-in locates only the shipped Resources."));

        /// <summary>Destroys an instance made by InstantiateAsync; false (and nothing done) for any other object.</summary>
        public static bool ReleaseInstance(GameObject instance)
        {
            if (ReferenceEquals(instance, null) || !_instances.Remove(instance)) return false;
            Object.Destroy(instance);
            return true;
        }

        /// <summary>Releases a loaded asset: assets from Resources stay loaded, so only an instance is destroyed.</summary>
        public static void Release<TObject>(TObject obj)
        {
            if (obj is GameObject instance) ReleaseInstance(instance);
        }

        /// <summary>Releases what a handle gave: an instance made by InstantiateAsync is destroyed.</summary>
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
            if (handle.Operation == null) throw new Exception("Attempting to release an invalid operation handle");
            if (handle.IsDone && handle.Result is GameObject instance) ReleaseInstance(instance);
        }

        private static AsyncOperationHandle<TObject> Start<TObject>(Action<ResourceOperation<TObject>> work)
        {
            var operation = new ResourceOperation<TObject>();
            ResourceOperationQueue.Enqueue(() =>
            {
                try { work(operation); }
                catch (Exception e) { operation.Fail(e); }
            });
            return operation.Handle;
        }

        private static IResourceLocation Locate(object key)
        {
            if (key is IResourceLocation location) return location;
            foreach (var locator in ResourceLocators)
                if (locator != null && locator.Locate(key, out var locations) && locations.Count > 0) return locations[0];
            return null;
        }

        private static bool LocateAll(object key, out IList<IResourceLocation> locations)
        {
            locations = null;
            foreach (var locator in ResourceLocators)
                if (locator != null && locator.Locate(key, out locations) && locations.Count > 0) return true;
            return false;
        }

        private static TObject Load<TObject>(IResourceLocation location, object key)
        {
            if (location == null) throw new InvalidKeyException(key, typeof(TObject));
            var type = typeof(Object).IsAssignableFrom(typeof(TObject)) ? typeof(TObject) : typeof(Object);
            var asset = Resources.Load(location.InternalId, type);
            if (asset is TObject result) return result;
            throw new InvalidKeyException(key, typeof(TObject));
        }

        private static GameObject Track(GameObject instance)
        {
            _instances.Add(instance);
            return instance;
        }
    }

    /// <summary>The failure of a load whose key gives no asset of the asked type.</summary>
    internal sealed class InvalidKeyException : Exception
    {
        public InvalidKeyException(object key, Type type)
            : base("No asset found with key '" + key + "' and type " + type.Name + " in the shipped Resources.")
        {
            Key = key;
            Type = type;
        }

        public object Key { get; }
        public Type Type { get; }
    }
}
