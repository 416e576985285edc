/*
 * Holds the tuning values for the resource fly-out animation and computes where items land around
 * their start point. GetTargetPositions spreads points evenly round an ellipse and jitters each
 * one. ScalePosition then turns such a unit-space point into an offset by multiplying it by
 * Radius.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace LoadableContent.Expeditions.UI.ResourcesAnimation
{
    public class ResourcesFlyAnimationData : ScriptableObject
    {
        [Range(0, 1)]
        public float StartAlpha;
        [Range(0, 1)]
        public float StartScale;
        public Vector2 PerItemDelayRange;

        public Ease TweenInEase;
        public Ease TweenOutEase;
        public Vector2 TweenOutDelayRange;
        public float TweenInDuration;
        public float TweenOutDuration;

        public float EllipseWidth = 1f;
        public float EllipseHeight = 1f;
        public float Radius = 100f;
        public float ItemPositionRandom = 20f;
        
        public float ClampCountPower = 0.370370370f;

        public int JumpCount = 2;
        public float JumpPower = 25f;

        public Vector2 NormalSize = Vector2.one;
        public float CompleteSize = 0.2f;
        public float CompleteAlpha = 0.05f;

        public SpriteAtlas Atlas;
        public SpriteAtlas SubAtlas;

        /// <summary>
        /// Grows more slowly than count. With the default power, 8 items give ceil(8^0.37) =
        /// ceil(2.16) = 3.
        /// </summary>
        public int GetClampedCount(int count) => Mathf.CeilToInt(Mathf.Pow(count, ClampCountPower));
        
        public List<Vector2> GetTargetPositions(int count)
        {
            var list =  new List<Vector2>();
            // A count of 0 makes step infinite, but the loop does not run, so an empty list comes
            // back. With 4 items the angles are 0, 90, 180 and 270.
            var step = 360f / count;

            for (var iteration = 0; iteration < count; iteration++)
            {
                var alpha = step * iteration;
                
                var oniEllipsePosition = GetOnEllipsePosition(EllipseWidth, EllipseHeight, alpha);
                // The jitter is added in unit space, so ScalePosition later multiplies it by
                // Radius together with the ellipse point.
                oniEllipsePosition = RandomizePosition(oniEllipsePosition);
                list.Add(oniEllipsePosition);
            }

            return list;
        }

        private Vector2 RandomizePosition(Vector2 position)
        {
            return position + new Vector2(RandomPositionOffset(), RandomPositionOffset());
        }
        
        private float RandomPositionOffset()
        {
            return Random.Range(-ItemPositionRandom, ItemPositionRandom);
        }

        public Vector2 ScalePosition(Vector2 position, float factor)
        {
            return position * Radius * factor;
        }
        
        /// <summary>
        /// Angle 0 lands at (0, height) and the next quarter step at (width, 0), so points run from
        /// the top toward +x.
        /// </summary>
        private static Vector2 GetOnEllipsePosition(float width, float height, float alpha)
        {
            return new Vector2(width * Mathf.Sin(0.0174532924f * alpha), height * Mathf.Cos(0.0174532924f * alpha));
        }
    }
}
