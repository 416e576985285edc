using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace UI
{
    /// The screens' prefabs of a loading scene, instantiated from here before they are looked up in Resources.
    public class WindowsContainer : MonoBehaviour
    {
        public static WindowsContainer instance;

        public List<UiBase> Prefabs = new List<UiBase>();

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        public UIInstance InstantiatePrefab<T>(bool dontDestroyOnLoad)
            where T : UiBase
        {
            var prefab = Prefabs.Find(p => p is T);
            return prefab == null ? null : ResourcesHelper.Instantiate(prefab, dontDestroyOnLoad);
        }
    }
}
