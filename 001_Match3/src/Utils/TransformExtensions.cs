using UnityEngine;

namespace Utils
{
    public static class TransformExtensions
    {
        /// <summary>Whether the given transform stands above this one in the hierarchy (its parent, the parent's parent, ...).</summary>
        public static bool HasParent(this Transform transform, Transform parent)
        {
            for (var current = transform.parent; current != null; current = current.parent)
            {
                if (current == parent)
                    return true;
            }
            return false;
        }
    }
}
