/*
 * Zooms with the mouse wheel, with twice the wheel axis and opposite sign. It is active while the
 * wheel moves and flags zoom completion on the first unblocked frame after the wheel stops.
 */
using UnityEngine;

namespace Expeditions.ExpeditionsInput
{
    class MouseZoomInput : ZoomInput
    {
        public override void Update(bool blockedByUI)
        {
            if (blockedByUI)
                return;

            bool currentActive = IsActive();
            
            if (zoomActive && !currentActive)
                OnZoomComplete();
            
            zoomActive = IsActive();
            
            zoomActive = currentActive;
        }

        public override bool IsActive() => Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) > 0.001f;

        protected override float ZoomDelta() => - Input.GetAxis("Mouse ScrollWheel") * 2f;
    }
}
