using UnityEngine;

namespace Weldavo.Core.Singleton
{
    /// <summary>
    /// A settings asset there is one of: loaded from Resources under the class's name on first use
    /// (a fresh one with the class's defaults when the game ships none).
    /// </summary>
    public abstract class SOSingleton<T> : UnityEngine.ScriptableObject where T : UnityEngine.ScriptableObject
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = ResourcesProxy.Load<T>(typeof(T).Name);
                }

                if (_instance == null)
                {
                    Debug.LogWarningFormat("{0} is not in Resources; its defaults are used", typeof(T).Name);
                    _instance = CreateInstance<T>();
                    _instance.name = typeof(T).Name;
                }

                return _instance;
            }
        }

        public static T I
        {
            get { return Instance; }
        }
    }
}
