using System.Collections.Generic;
using UnityEngine;

namespace Weldavo.Core.Extensions
{
    public static class UnityExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : UnityEngine.Component
        {
            var component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        /// <summary>The component of the object, or none when there is no object.</summary>
        public static T GetComponentSafe<T>(this GameObject gameObject) where T : class
        {
            return gameObject != null ? gameObject.GetComponent<T>() : null;
        }

        /// <summary>The direct children of the transform, in sibling order.</summary>
        public static IEnumerable<Transform> GetTopChildren(this Transform transform)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                yield return transform.GetChild(i);
            }
        }

        public static RectTransform AsRectTransform(this Transform transform)
        {
            return transform as RectTransform;
        }
    }

    public static class StringExtensions
    {
        public static bool IsNotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
