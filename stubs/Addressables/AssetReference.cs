// Stand-in for Unity's AssetReference (UnityEngine.AddressableAssets): a serialized key (m_AssetGUID, read from the
// data like any serialized field) that loads and instantiates through Addressables; Asset keeps what LoadAssetAsync gave.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID = "";
        private Object _asset;

        public virtual object RuntimeKey => m_AssetGUID ?? "";

        public virtual Object Asset => _asset;

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            var handle = Addressables.LoadAssetAsync<TObject>(RuntimeKey);
            handle.Completed += h => _asset = h.Result as Object;
            return handle;
        }

        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Transform parent = null, bool instantiateInWorldSpace = false) =>
            Addressables.InstantiateAsync(RuntimeKey, parent, instantiateInWorldSpace);

        public virtual void ReleaseAsset()
        {
            if (_asset != null) Addressables.Release(_asset);
            _asset = null;
        }

        public override string ToString() => "[" + RuntimeKey + "]";
    }
}
