using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// Tints every graphic under it: UpdateRenderers takes the graphics and their own colors, SetColor sets the tint,
    /// UpdateColor draws each graphic in its own color times the tint.
    public class CanvasRendererTint : MonoBehaviour
    {
        private readonly List<Graphic> _graphics = new List<Graphic>();
        private readonly List<Color> _ownColors = new List<Color>();
        private Color _tint = Color.white;

        public void UpdateRenderers()
        {
            for (var i = 0; i < _graphics.Count; i++)
            {
                if (_graphics[i] != null)
                    _graphics[i].color = _ownColors[i];
            }

            _graphics.Clear();
            _ownColors.Clear();
            foreach (var graphic in GetComponentsInChildren<Graphic>(true))
            {
                _graphics.Add(graphic);
                _ownColors.Add(graphic.color);
            }
        }

        public void SetColor(Color tint)
        {
            _tint = tint;
        }

        public void UpdateColor()
        {
            for (var i = 0; i < _graphics.Count; i++)
            {
                if (_graphics[i] != null)
                    _graphics[i].color = _ownColors[i] * _tint;
            }
        }
    }
}
