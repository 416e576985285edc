/*
 * Sets alpha to zero over a rectangle centred on the rect's position, leaving those pixels fully
 * transparent in the buffer.
 */
using UnityEngine;

namespace UI.HighlightUI
{
    [CreateAssetMenu(menuName = "Weldavo/Highlight/Operators/Rectangle")]
    class Rectangle : HighlightOperator
    {
        public override void Apply(Color32[] texturePixels, float scale, RectTransform rect)
        {
            var screenWidth = ScreenHelper.width;
            var screenHeight = ScreenHelper.height;
            var textureLength = texturePixels.Length;
            // The size is sizeDelta times the root's local scale times scale. For example, a width
            // of 200 with root scale 0.5 and scale 1 covers 100 pixels.
            var size = rect.sizeDelta.x * rect.root.localScale.x * scale;
            var sizeY = rect.sizeDelta.y * rect.root.localScale.y * scale;
            // The start corner is the rect's position minus half the size on each axis.
            var offset = (Vector2)(rect.position - new Vector3(size / 2, sizeY / 2));
            var startX = Mathf.CeilToInt(offset.x);
            var startY = Mathf.CeilToInt(offset.y);
            var endX = offset.x + size;
            var endY = offset.y + sizeY;
            for (var x = startX; x < endX; x++)
            {
                for (var y = startY; y < endY; y++)
                {
                    // There is no separate screen clamp here. SetPixels drops any index that falls
                    // outside the buffer.
                    var index = y * screenWidth + x;
                    SetPixels(texturePixels, index, textureLength, 0);
                }
            }
        }
    }
}
