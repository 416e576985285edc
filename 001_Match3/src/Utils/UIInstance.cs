using UnityEngine;

namespace Utils
{
    /// A screen instantiated from a prefab, with the prefab it came from.
    public class UIInstance
    {
        public readonly Object Prefab;
        public readonly GameObject Instance;

        public UIInstance(Object prefab, GameObject instance)
        {
            Prefab = prefab;
            Instance = instance;
        }

        public T GetInstance<T>()
        {
            return Instance.GetComponent<T>();
        }
    }
}
