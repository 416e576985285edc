namespace Weldavo.Core
{
    /// <summary>The one way the game loads from Resources.</summary>
    public static class ResourcesProxy
    {
        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            return UnityEngine.Resources.Load<T>(path);
        }

        public static UnityEngine.Object Load(string path)
        {
            return UnityEngine.Resources.Load(path);
        }
    }
}
