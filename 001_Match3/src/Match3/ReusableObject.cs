/*
 * Ties a pooled instance to its pool so it can deactivate itself and be re-enqueued. Without
 * Initialize, ReturnToCache only deactivates the object.
 */
using UnityEngine;

namespace Match3
{
    public class ReusableObject : MonoBehaviour
    {
        private CacheOfReusableObjects _cache;

        public void Initialize(CacheOfReusableObjects cache)
        {
            _cache = cache;
        }

        public void ReturnToCache()
        {
            var go = gameObject;
            // An object that is already inactive is logged as an error by name, but it is still
            // returned.
            if (!go.activeInHierarchy)
            {
                Debug.LogError(name);
            }

            go.SetActive(false);
            _cache?.ReturnInstanceToCache(go);
        }
    }
}
