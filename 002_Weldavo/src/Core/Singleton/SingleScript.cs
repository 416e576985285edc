using UnityEngine;

namespace Weldavo.Core.Singleton
{
    /// <summary>A behaviour there is one of in the scene: it registers itself as the instance when it starts.</summary>
    public abstract class SingleScript<T> : MonoBehaviour where T : SingleScript<T>
    {
        public static T Instance { get; private set; }

        public static bool Exists
        {
            get { return Instance != null; }
        }

        /// <summary>Makes this the instance; kept across scene loads unless told otherwise.</summary>
        protected void InitInstance(bool dontDestroyOnLoad = true)
        {
            Instance = (T) this;
            if (dontDestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>Gives up being the instance.</summary>
        protected void Deinit()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
