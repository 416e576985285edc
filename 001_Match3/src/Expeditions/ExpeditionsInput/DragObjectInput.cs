/*
 * Tracks dragging of a map object. A press raycasts for an object and records the grid element the
 * drag began in. While the key stays held, Execute publishes that element as the dragged object.
 * On release, the grid cell under the pointer is published as the drop target and the drag state
 * is cleared.
 */
using UnityEngine;

namespace Expeditions.ExpeditionsInput
{
    class DragObjectInput : InputBase
    {
        private readonly KeyCode _keyCode;
        private bool _down;
        private Map.IGridElement _object;
        
        public DragObjectInput(KeyCode keyCode)
        {
            _keyCode = keyCode;
        }

        public override void Update(bool blockedByUI)
        {
            // The drop target is set only on a release frame after an object drag and is cleared
            // on every other frame, so consumers see it for one frame.
            if (Input.GetKeyUp(_keyCode))
            {
                if (_down && _object != null)
                {
                    CameraBehaviour.DragCompleted = new Map.GridElementAdapter(CameraBehaviour.Camera.GetWorldGridPosition(CameraBehaviour.Camera.GetPointerWorldPosition()));
                }

                _down = false;
                _object = null;
                CameraBehaviour.DragObject = null;
                CameraBehaviour.DragBeginIn = null;
            }
            else
                CameraBehaviour.DragCompleted = null;

            if (blockedByUI)
                return;

            if (Input.GetKeyDown(_keyCode))
            {
                _down = true;
                _object = CameraBehaviour.Camera.Raycast();

                CameraBehaviour.DragBeginIn = _object != null
                    ? new Map.GridElementAdapter(_object.ClickedGridElement())
                    : null;
            }
        }

        public override void Execute()
        {
            CameraBehaviour.DragObject = new Map.GridElementAdapter(_object.ClickedGridElement());
        }

        public override bool IsActive() => _object != null && _down && Input.GetKey(_keyCode);
    }
}
