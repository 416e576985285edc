/*
 * A screen that caches its own transform as a RectTransform in Awake and returns it from GetRoot.
 */
using UI.SafeRectWindowModule;
using UnityEngine;

namespace UI.OverlayScreenUI
{
    public class OverlayCameraScreenUI: ScreenUIBase 
    {
        private RectTransform _rectTransform;

        private void Awake()
        {
            _rectTransform = transform as RectTransform;
        }

        public RectTransform GetRoot()
        {
            return _rectTransform;
        }
    }
}
