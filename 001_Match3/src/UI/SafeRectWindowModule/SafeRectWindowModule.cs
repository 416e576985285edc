/*
 * Fits SafeContainer horizontally inside the device safe area, relative to this object's
 * RectTransform. OnEnable recalculates at once. LateUpdate recalculates when the safe rect differs
 * from the last one applied, or when Trigger was called. The component also runs in edit mode, so
 * the inspector buttons work outside play mode.
 */
using Weldavo.Core;
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.SafeRectWindowModule
{
    [ExecuteInEditMode]
    public class SafeRectWindowModule : MonoBehaviour
    {
        /// <summary>
        /// Set by Trigger or by a detected safe-rect change, and cleared when LateUpdate
        /// recalculates.
        /// </summary>
        private bool _triggered;
        public RectTransform SafeContainer;

        private Rect _lastRect;

        private void OnEnable()
        {
            Recalculate();
        }

        private void LateUpdate()
        {
            if (!_lastRect.Equals(GetSafeRect()))
                Trigger();
            

            if (!_triggered)
                return;

            _triggered = false;

            Recalculate();
        }

        [Button]
        public void Trigger()
        {
            _triggered = true;
        }
        
        [Button]
        public void Recalculate()
        {
            var safeRect = GetSafeRect();
            _lastRect = safeRect;

            var parentRectTransform = transform as RectTransform;
            if (parentRectTransform == null)
                return;
            
            var width = ScreenHelper.width;
            var height = ScreenHelper.height;
            
            // Gives the safe rect edges as fractions of the screen size. For example, a screen
            // width of 1000 with xMin 50 and xMax 950 gives left 0.05 and right 0.95.
            var left = safeRect.xMin / width;
            var right = safeRect.xMax / width;
            var top = safeRect.yMin / height;
            var bottom = safeRect.yMax / height;

            var leftSafeOffset = parentRectTransform.sizeDelta.x * left;
            var rightSafeOffset = parentRectTransform.sizeDelta.x * (1 - right);
            var topSafeOffset = parentRectTransform.sizeDelta.y * top;
            var botSafeOffset = parentRectTransform.sizeDelta.y * (1 - bottom);

            // A negative size delta shrinks the container by both offsets, and the position shift
            // centres it between them. For example, left 100 and right 40 give a width delta of
            // -140 and an x position of 30.
            var safeRectSizeDelta = new Vector2(
                -(leftSafeOffset + rightSafeOffset),
                -(topSafeOffset + botSafeOffset));
            var safeRectAnchoredPosition = new Vector2((leftSafeOffset - rightSafeOffset) / 2.0f,
                -(topSafeOffset - botSafeOffset) / 2.0f);
            
            
            // The vertical values are zeroed, so only the horizontal insets take effect.
            safeRectSizeDelta.y = 0;
            safeRectAnchoredPosition.y = 0;

            SafeContainer.sizeDelta = safeRectSizeDelta;
            SafeContainer.anchoredPosition = safeRectAnchoredPosition;
        }

        private static Rect GetSafeRect()
        {
            return SafeRectWindowModuleData.I.GetSafeRect();
        }
    }
}
