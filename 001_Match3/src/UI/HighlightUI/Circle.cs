/*
 * A highlight operator that carves a soft-edged circular hole into a screen-sized pixel buffer by
 * writing only alpha. Apply derives the radius from the rect's larger side, its scale and the
 * given scale. DrawCircleInTexture then walks the bounding square around the rect's position and
 * grades alpha by distance from the centre.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UI.HighlightUI
{
    [CreateAssetMenu(menuName = "Weldavo/Highlight/Operators/Circle")]
    class Circle : HighlightOperator
    {
        /// <summary>
        /// The fraction of the radius that is fully transparent. From there to the edge, alpha
        /// ramps up to opaque.
        /// </summary>
        public float SmoothRadius = 0.8f;

        public override void Apply(Color32[] texturePixels, float scale, RectTransform rect)
        {
            // A 100×60 rect with both scale factors at 1 and scale 1 gives a radius of 50.
            var radius = Mathf.Max(rect.rect.width, rect.rect.height) / 2f * Mathf.Max(rect.localScale.x, rect.lossyScale.y) * scale;
            DrawCircleInTexture(rect.position, texturePixels, radius);
        }

        private void DrawCircleInTexture(Vector3 center, Color32[] texturePixels, float radius)
        {
            var textureLength = texturePixels.Length;
            byte alpha;

            var centerX = (int)center.x;
            var centerY = (int)center.y;
            // The loop bounds are clipped to the screen, and the lower bounds are clamped at 0.
            var maxX = Mathf.Min(centerX + radius, ScreenHelper.width);
            var maxY = Mathf.Min(centerY + radius, ScreenHelper.height);
            float pixelWidth, distance, deltaX;
            int index;
            var screenWidth = ScreenHelper.width;
            var smoothRadius = radius * SmoothRadius;
            var smoothLength = radius - smoothRadius;
            for (var x = Mathf.CeilToInt(Mathf.Max(centerX - radius, 0f)); x <= maxX; x++)
            {
                for (var y = Mathf.CeilToInt(Mathf.Max(centerY - radius, 0f)); y <= maxY; y++)
                {
                    pixelWidth = centerX - x;
                    if (pixelWidth < 0) pixelWidth = -pixelWidth;
                    deltaX = centerY - y;
                    if (deltaX < 0) deltaX = -deltaX;

                    distance = Mathf.Sqrt(pixelWidth * pixelWidth + deltaX * deltaX);
                    // Alpha is 255 outside the radius, 0 inside the smooth radius, and linear in
                    // between. For example, with radius 50 and SmoothRadius 0.8, the smooth radius
                    // is 40 and the ramp is 10, so a distance of 45 gives (5/10)·255, which is
                    // 127.
                    if (distance >= radius) alpha = byte.MaxValue;
                    else if (distance < smoothRadius) alpha = 0;
                    else alpha = (byte)(((distance - smoothRadius) / smoothLength) * byte.MaxValue);

                    // The buffer is indexed row by row, with the screen width as the stride.
                    index = y * screenWidth + x;
                    if (index < texturePixels.Length)
                    {
                        SetPixels(texturePixels, index, textureLength, alpha);
                    }
                }
            }
        }
    }
}
