using System.Collections.Generic;
using UnityEngine;

namespace Weldavo.Core
{
    /// <summary>
    /// Pools of copies, one pool per prefab: Spawn hands out a free copy (or makes one), Despawn takes it back
    /// inactive, so the next Spawn of that prefab reuses it.
    /// </summary>
    public static class SimplePool
    {
        private class Pool
        {
            public readonly GameObject Prefab;
            public readonly Stack<GameObject> Free = new Stack<GameObject>();

            public Pool(GameObject prefab)
            {
                Prefab = prefab;
            }

            public GameObject TakeFree()
            {
                while (Free.Count > 0)
                {
                    var instance = Free.Pop();

                    // a copy may have been destroyed with its parent while it waited in the pool
                    if (instance != null)
                    {
                        return instance;
                    }
                }

                return null;
            }
        }

        private static readonly Dictionary<GameObject, Pool> Pools = new Dictionary<GameObject, Pool>();
        private static readonly Dictionary<GameObject, Pool> Spawned = new Dictionary<GameObject, Pool>();

        /// <summary>
        /// A copy of the prefab under the parent, active, placed as the prefab is. A free copy is reused; when there
        /// is none a new one is made (the callers count on a copy either way, whatever instantiateIfNotExist says).
        /// </summary>
        public static GameObject Spawn(GameObject prefab, Transform parent = null, bool instantiateIfNotExist = true)
        {
            if (prefab == null)
            {
                return null;
            }

            Pool pool;
            if (!Pools.TryGetValue(prefab, out pool))
            {
                pool = new Pool(prefab);
                Pools[prefab] = pool;
            }

            var instance = pool.TakeFree();

            if (instance == null)
            {
                instance = Object.Instantiate(prefab, parent, false);
                instance.name = prefab.name;
            }
            else
            {
                instance.transform.SetParent(parent, false);
                instance.transform.localPosition = prefab.transform.localPosition;
                instance.transform.localRotation = prefab.transform.localRotation;
                instance.transform.localScale = prefab.transform.localScale;
            }

            Spawned[instance] = pool;
            instance.SetActive(true);
            return instance;
        }

        /// <summary>
        /// Takes a spawned copy back: it is made inactive and kept for the next Spawn. An object the pool did not
        /// give out is destroyed, or only made inactive when destroyNotPooled is false.
        /// </summary>
        public static void Despawn(GameObject instance, bool destroyNotPooled = true)
        {
            if (instance == null)
            {
                return;
            }

            Pool pool;
            if (!Spawned.TryGetValue(instance, out pool))
            {
                if (destroyNotPooled)
                {
                    Object.Destroy(instance);
                }
                else
                {
                    instance.SetActive(false);
                }

                return;
            }

            Spawned.Remove(instance);
            instance.SetActive(false);
            pool.Free.Push(instance);
        }
    }
}
