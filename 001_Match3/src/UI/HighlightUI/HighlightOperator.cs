/*
 * A base for highlight shapes: each subclass writes alpha into a screen pixel buffer, and
 * SetPixels drops any index outside 0 to count − 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.HighlightUI
{
    public abstract class HighlightOperator : ScriptableObject
    {
        public abstract void Apply(Color32[] texturePixels, float scale, RectTransform rect);
        public void SetPixels(Color32[] texturePixels, int index, int count, byte alpha)
        {
            if (index < 0 || index >= count) return;
            texturePixels[index].a = alpha;
        }
    }
}
