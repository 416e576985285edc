/*
 * Base for town input sources, which supply OnEnable and a per-frame Update. The helpers find what
 * is under a screen point. RaycastAtScreenPoint converts the point to world space and casts with a
 * zero direction, so it only finds colliders overlapping that point, within 11 units for positions
 * and 1000 for objects. GetGameObjectByMousePosRay instead follows the camera ray. A miss returns
 * Vector3.zero or null, so a zero position looks the same as a hit at the origin.
 */
using UnityEngine;

namespace Town
{
    public abstract class TownInputBase
    {
        private const float PointDistance = 11f;
        private const float ObjectDistance = 1000f;

        public abstract void OnEnable();

        public abstract void Update();

        protected Vector3 GetWorldPosByMousePos(int layerMask)
        {
            var hit = RaycastAtScreenPoint(Input.mousePosition, PointDistance, layerMask);
            return hit.collider != null ? (Vector3) hit.point : Vector3.zero;
        }

        protected GameObject GetGameObjectByMousePos(int layerMask)
        {
            var hit = RaycastAtScreenPoint(Input.mousePosition, ObjectDistance, layerMask);
            return hit.collider != null ? hit.collider.gameObject : null;
        }

        protected GameObject GetGameObjectByMousePosRay(int layerMask)
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var hit = Physics2D.GetRayIntersection(ray, ObjectDistance, layerMask);
            return hit.collider != null ? hit.collider.gameObject : null;
        }

        protected Vector3 GetWorldPosByScreenPos(Vector2 screenPos, int layerMask)
        {
            var hit = RaycastAtScreenPoint(screenPos, PointDistance, layerMask);
            return hit.collider != null ? (Vector3) hit.point : Vector3.zero;
        }

        private static RaycastHit2D RaycastAtScreenPoint(Vector3 screenPoint, float distance, int layerMask)
        {
            // Converting to Vector2 drops the depth, and the cast takes place in the 2D physics
            // world.
            Vector2 worldPoint = Camera.main.ScreenToWorldPoint(screenPoint);
            return Physics2D.Raycast(worldPoint, Vector2.zero, distance, layerMask);
        }
    }
}
