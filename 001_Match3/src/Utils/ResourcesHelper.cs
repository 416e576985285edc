using UnityEngine;

namespace Utils
{
    public static partial class ResourcesHelper
    {
        public static UIInstance InstantiatePrefabFromResources<T>(UIPath path, bool dontDestroyOnLoad)
            where T : Object
        {
            var prefab = Resources.Load<T>(path.Path);
            if (prefab == null)
                return null;

            return Instantiate(prefab, dontDestroyOnLoad);
        }

        public static UIInstance Instantiate(Object prefab, bool dontDestroyOnLoad)
        {
            var instance = Object.Instantiate(prefab);
            var gameObject = instance as GameObject ?? ((Component)instance).gameObject;
            if (dontDestroyOnLoad)
                Object.DontDestroyOnLoad(gameObject);

            return new UIInstance(prefab, gameObject);
        }
    }
}
