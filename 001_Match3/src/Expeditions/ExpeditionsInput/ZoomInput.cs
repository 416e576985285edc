/*
 * Shared zoom step. Subclasses supply a raw delta, which Execute multiplies by the current
 * orthographic size so zoom changes are proportional. OnZoomComplete flags completion on the
 * camera behaviour.
 */
using UnityEngine;

namespace Expeditions.ExpeditionsInput
{
    public abstract class ZoomInput : InputBase
    {
        protected bool zoomActive = false;
        
        protected abstract float ZoomDelta();

        public override void Execute()
        {
            CameraBehaviour.Camera.SetZoomDelta(ZoomDelta() * CameraBehaviour.Camera.Camera.orthographicSize);
        }

        protected void OnZoomComplete()
        {
            CameraBehaviour.ZoomCompleted = true;
        }
    }
}
