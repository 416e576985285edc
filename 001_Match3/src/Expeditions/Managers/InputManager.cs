/*
 * Feeds the camera behaviour's per-frame input into one replaceable input state. OnUpdate first
 * saves the finished zoom level, clamped to the camera's soft bounds. Then, unless the UI is being
 * touched or the event system is inactive, it forwards clicks, drag start, drag movement and drag
 * end to the current state. Set exits the old state before entering the new one, and Restore falls
 * back to NormalInput. Init must run before OnUpdate so that a state exists.
 */
using Expeditions.Map;
using UnityEngine;

namespace Expeditions.Managers
{
    public class InputManager : ExpeditionManagerBase
    {
        private ExpeditionSession _expeditionSession;
        private InputStateBase _state;
        private Camera.ExpeditionsCameraBehaviour _cameraBehaviour;

        public InputManager(ExpeditionSession expeditionSession)
        {
            _expeditionSession = expeditionSession;
            _cameraBehaviour = _expeditionSession.MapView.CameraBehaviour;
        }

        public override bool OnEvent(Map.Events.ExpeditionEvent expeditionEvent)
        {
            return true;
        }

        public override void Dispose()
        {
            _expeditionSession = null;
            _state = null;
            _cameraBehaviour = null;
        }

        public void OnUpdate()
        {
            // The zoom is saved even while the UI is touched, because this runs before the UI
            // check.
            if (_cameraBehaviour.ZoomCompleted)
                _expeditionSession.ExpeditionModel.ExpeditionData.Zoom = Mathf.Clamp(_cameraBehaviour.Camera.Camera.orthographicSize, _cameraBehaviour.Camera.SoftZoomBounds.x, _cameraBehaviour.Camera.SoftZoomBounds.y);
            if (_expeditionSession.WidgetsScreen.IsUiTouched || !EventSystemController.IsActiveAndEnabled) return;

            // Several handlers can fire in the same frame, and they run in this order.
            if (_cameraBehaviour.Clicked != null || _cameraBehaviour.MissClicked) _state.OnClick();
            if (_cameraBehaviour.DragObject != null && _cameraBehaviour.DragBeginIn != null) _state.OnDragBegin(_cameraBehaviour.DragObject, _cameraBehaviour.DragBeginIn.ClickedGridElement());
            // OnDrag fires every frame while an object is being dragged and the pointer is over a
            // grid element.
            if (_cameraBehaviour.DragObject != null && _cameraBehaviour.Camera.GetPointerGridElement() != null) _state.OnDrag(_cameraBehaviour.Camera.GetPointerGridElement().ClickedGridElement());
            if (_cameraBehaviour.DragCompleted != null) _state.OnDragComplete(_cameraBehaviour.DragCompleted.ClickedGridElement());
        }

        public void Set(InputStateBase state)
        {
            if (_state != null)
            {
                // The old state exits before the new one enters, so its camera changes are undone
                // first.
                _state.OnExit();
                _state = null;
            }

            _state = state;
            _state.OnEnter();
        }

        public void Restore(bool ifNotDynamite = true)
        {
            // With the default argument a DynamiteInput state survives Restore; passing false
            // forces normal input.
            if (ifNotDynamite && _state is DynamiteInput)
            {
                return;
            }

            Set(new NormalInput(_expeditionSession));
        }

        public void Init()
        {
            Restore();
        }

        public GridPosition GetScreenCenterPosition()
        {
            // Maps the world point at the screen centre to a grid cell; FindManager uses it to
            // sort multiple results.
            return _cameraBehaviour.Camera.GetWorldGridPosition(_cameraBehaviour.Camera.GetScreenCenterWorldPosition());
        }
    }
}
