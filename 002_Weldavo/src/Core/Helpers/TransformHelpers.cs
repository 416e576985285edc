using UnityEngine;

namespace Weldavo.Core.Helpers
{
    public static class TransformHelpers
    {
        /// <summary>Puts the transform under the parent with an identity local position, rotation and scale.</summary>
        public static void SetParentAndReset(this Transform transform, Transform parent)
        {
            transform.SetParent(parent, false);
            transform.Reset();
        }

        public static void Reset(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        public static Transform ResetLocalPosition(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            return transform;
        }

        public static Transform ResetLocalRotation(this Transform transform)
        {
            transform.localRotation = Quaternion.identity;
            return transform;
        }

        /// <summary>Sets the local scale to the given transform's (a prefab's) local scale.</summary>
        public static Transform ResetLocalScale(this Transform transform, Transform source)
        {
            transform.localScale = source.localScale;
            return transform;
        }

        public static void ResetLocalZ(this Transform transform)
        {
            transform.SetLocalZ(0f);
        }

        public static void SetLocalY(this Transform transform, float y)
        {
            var p = transform.localPosition;
            transform.localPosition = new Vector3(p.x, y, p.z);
        }

        public static void SetLocalZ(this Transform transform, float z)
        {
            var p = transform.localPosition;
            transform.localPosition = new Vector3(p.x, p.y, z);
        }

        public static void SetY(this Transform transform, float y)
        {
            var p = transform.position;
            transform.position = new Vector3(p.x, y, p.z);
        }

        public static void SetZ(this Transform transform, float z)
        {
            var p = transform.position;
            transform.position = new Vector3(p.x, p.y, z);
        }

        /// <summary>Sets the world x and y, keeping z.</summary>
        public static void SetXY(this Transform transform, Vector3 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }

    public static class VectorHelpers
    {
        public static Vector3 WithX(this Vector3 vector, float x)
        {
            return new Vector3(x, vector.y, vector.z);
        }

        public static Vector3 WithZ(this Vector3 vector, float z)
        {
            return new Vector3(vector.x, vector.y, z);
        }

        public static Color WithAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }
    }

    public static class GameObjectHelpers
    {
        /// <summary>Destroys the object if there is one.</summary>
        public static void SafeDestroy(this GameObject gameObject)
        {
            if (gameObject != null)
                Object.Destroy(gameObject);
        }

        /// <summary>A prefab asset lives in no scene.</summary>
        public static bool IsPrefab(this GameObject gameObject)
        {
            return !gameObject.scene.IsValid();
        }
    }

    public static class AnimatorHelpers
    {
        /// <summary>The length in seconds of the animator's clip of that name, or 0 when it has none.</summary>
        public static float GetAnimationClipLength(this Animator animator, string clipName)
        {
            if (animator.runtimeAnimatorController == null)
                return 0f;
            foreach (var clip in animator.runtimeAnimatorController.animationClips)
            {
                if (clip != null && clip.name == clipName)
                    return clip.length;
            }
            return 0f;
        }
    }
}
