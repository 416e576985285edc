/*
 * Swaps an addressable background prefab under this object and exposes the most recently awakened
 * component through a static instance. Set first releases any tracked instance, then starts async
 * instantiation and returns the handle so callers can wait on it. The completion callback records,
 * activates and resets the new object. Destroying the component releases the tracked instance and
 * clears the static.
 */
using Weldavo.Core.Helpers;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Match3
{
    public class Match3Background : MonoBehaviour
    {
        private GameObject _currentInstance;
        
        public static Match3Background instance { get; private set; }

        private void Awake()
        {
            instance = this;
        }

        public AsyncOperationHandle<GameObject> Set(string path)
        {
            Clear();
            
            var loadOp = Addressables.InstantiateAsync(path, transform);
            loadOp.Completed += handle =>
            {
                _currentInstance = handle.Result;
                _currentInstance.SetActive(true);
                _currentInstance.transform.Reset();
            };

            return loadOp;
        }

        private void Clear()
        {
            if (_currentInstance != null)
            {
                Addressables.ReleaseInstance(_currentInstance);
                _currentInstance = null;
            }
        }

        private void OnDestroy()
        {
            Clear();
            instance = null;
        }
    }
}
