using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.HighlightUI
{
    /// A screen-sized veil drawn into its RawImage; each hole's operator cuts its rect out of it.
    public class HighlightOperatorBehaviour : MonoBehaviour
    {
        [Serializable]
        public class Hole
        {
            public HighlightOperator Operator;
            public RectTransform Rect;
        }

        public RawImage Veil;
        public List<Hole> Holes = new List<Hole>();
        public HighlighterComponent HighlighterComponent;

        private Texture2D _texture;

        public void DrawEmpty()
        {
            Apply(FilledVeil());
        }

        public void Draw(float scale)
        {
            var pixels = FilledVeil();
            foreach (var hole in Holes)
            {
                if (hole.Operator != null && hole.Rect != null)
                    hole.Operator.Apply(pixels, scale, hole.Rect);
            }

            Apply(pixels);
        }

        private Color32[] FilledVeil()
        {
            var pixels = new Color32[ScreenHelper.width * ScreenHelper.height];
            for (var i = 0; i < pixels.Length; i++)
                pixels[i] = new Color32(0, 0, 0, byte.MaxValue);
            return pixels;
        }

        private void Apply(Color32[] pixels)
        {
            if (_texture == null || _texture.width != ScreenHelper.width || _texture.height != ScreenHelper.height)
                _texture = new Texture2D(ScreenHelper.width, ScreenHelper.height, TextureFormat.Alpha8, false);

            _texture.SetPixels32(pixels);
            _texture.Apply();
            if (Veil == null)
                Veil = GetComponent<RawImage>();
            if (Veil != null)
                Veil.texture = _texture;
        }
    }
}
