/*
 * Pinch zoom that becomes active when two fingers touch and stays active until every finger lifts,
 * then flags zoom completion.
 */
using UnityEngine;

namespace Expeditions.ExpeditionsInput
{
    class TouchZoomInput : ZoomInput
    {
        public override void Update(bool blockedByUI)
        {
            if (blockedByUI)
                return;

            if (!zoomActive && Input.touchCount == 2 && !UiManager.IsInputBlockedByUi)
                zoomActive = true;

            if (!zoomActive || Input.touchCount != 0)
                return;

            zoomActive = false;
            OnZoomComplete();
        }

        public override bool IsActive() => zoomActive;

        protected override float ZoomDelta()
        {
            // With fewer than two touches, such as after one finger lifts first, the delta is zero
            // and the zoom holds.
            if (Input.touchCount < 2)
                return 0f;

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Fingers moving apart give a negative difference: spreading by 100 pixels on a
            // 1000-pixel-high screen yields a delta of -2.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
            return deltaMagnitudeDiff * Screen.height * 0.00002f;
        }
    }
}
