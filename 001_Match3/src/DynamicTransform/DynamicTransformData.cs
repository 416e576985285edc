/*
 * Serializable snapshot of a Transform's local position, rotation and scale. From copies these
 * values out of a Transform and Apply writes them back, so a stored layout can be restored later.
 */
using System;
using UnityEngine;

namespace DynamicTransform
{
    [Serializable]
    public class DynamicTransformData
    {
        public Vector3 LocalPosition;
        public Quaternion LocalRotation;
        /// <summary>
        /// Defaults to one, so applying a snapshot that was never captured does not shrink the
        /// object to zero scale.
        /// </summary>
        public Vector3 LocalScale = Vector3.one;

        public DynamicTransformData()
        {
        }

        public DynamicTransformData(Transform transform)
        {
            From(transform);
        }

        public void From(Transform transform)
        {
            LocalPosition = transform.localPosition;
            LocalRotation = transform.localRotation;
            LocalScale = transform.localScale;
        }

        public void Apply(Transform transform)
        {
            transform.localPosition = LocalPosition;
            transform.localRotation = LocalRotation;
            transform.localScale = LocalScale;
        }
    }
}
