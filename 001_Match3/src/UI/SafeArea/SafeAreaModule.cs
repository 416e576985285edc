/*
 * Keeps SafeContainer inset horizontally to the safe rect from SafeAreaData, and also runs in edit
 * mode. Initialize sets the shared offset and recalculates only when the offset changes. OnEnable
 * always recalculates. LateUpdate compares the safe rect with the one saved by the last
 * Recalculate, and recalculates on that frame if they differ or if Trigger was called.
 */
namespace UI.SafeArea
{
    using Weldavo.Core;
    using Weldavo.Core.Extensions;
    using UnityEngine;
    using Sirenix.OdinInspector;

    [ExecuteInEditMode]
    public class SafeAreaModule : MonoBehaviour
    {
        private bool _triggered;
        public RectTransform SafeContainer;
        private Rect _lastRect;

        public void Initialize(bool isIphoneX)
        {
            int offset = isIphoneX ? SafeAreaData.OFFSET_IPHONE_X : 0;
            if (SafeAreaData.I.Offset != offset)
            {
                SafeAreaData.I.Offset = offset;
                
                Recalculate();
            }
        }

        private void OnEnable()
        {
            Recalculate();
        }

        private void LateUpdate()
        {
            if (!_lastRect.Equals(GetSafeRect()))
            {
                Trigger();
            }
            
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
            Rect rect = GetSafeRect();
            _lastRect = rect;
            
            var rt = this.transform as RectTransform;
            if(rt == null)
                return;

            
            int width = ScreenHelper.width;
            int height = ScreenHelper.height;

            // Each edge becomes a fraction of the screen and is scaled by this transform's size.
            // With width 1000, safe x from 50 to 950 and sizeDelta.x 800, each side offset is 40,
            // so SafeContainer gets sizeDelta.x -80 and x position 0.
            var xMin = rect.xMin / width;
            var xMax = rect.xMax / width;
            var yMin = rect.yMin / height;
            var yMax = rect.yMax / height;

            var offsetXForMin = rt.sizeDelta.x * xMin; 
            var offsetXForMax = rt.sizeDelta.x * (1 - xMax); 
            var offsetYForMin = rt.sizeDelta.y * yMin; 
            var offsetYForMax = rt.sizeDelta.y * (1 - yMax); 
            
            
            var sizeDelta = new Vector2(-(offsetXForMin + offsetXForMax), -(offsetYForMin + offsetYForMax));
            var pos = new Vector2((offsetXForMin - offsetXForMax) / 2.0f, -(offsetYForMin - offsetYForMax) / 2.0f);
            
            // The vertical insets are computed but then zeroed, so only the horizontal edges take
            // effect.
            sizeDelta.y = 0;
            pos.y = 0;
            
            SafeContainer.sizeDelta = sizeDelta;
            SafeContainer.anchoredPosition = pos;
        }

        private static Rect GetSafeRect()
        {
            return SafeAreaData.I.GetSafeRect();
        }
    }
}
