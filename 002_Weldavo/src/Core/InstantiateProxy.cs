using UnityEngine;

namespace Weldavo.Core
{
    /// <summary>The one way the game makes copies of its prefabs.</summary>
    public static class InstantiateProxy
    {
        public static T Inst<T>(this T original) where T : Object
        {
            return Object.Instantiate(original);
        }

        public static T Inst<T>(this T original, Transform parent) where T : Object
        {
            return Object.Instantiate(original, parent);
        }

        public static T Inst<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Object.Instantiate(original, position, rotation);
        }
    }
}
