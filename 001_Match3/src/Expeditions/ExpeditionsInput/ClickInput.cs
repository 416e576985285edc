/*
 * Treats a key press as a click when the pointer moves no more than a fraction of the screen width
 * between press and release. Execute raycasts for an object and stores it on the camera behaviour
 * as the clicked element, flagging an object click. On a miss, it stores the grid cell under the
 * pointer instead.
 */
using UnityEngine;

namespace Expeditions.ExpeditionsInput
{
    class ClickInput : InputBase
    {
        private readonly KeyCode _keyCode;

        private Vector3 _downPosition;
        private readonly float _screenPercentDragThreshold;

        public ClickInput(KeyCode keyCode, float screenPercentDragThreshold)
        {
            _keyCode = keyCode;
            _screenPercentDragThreshold = screenPercentDragThreshold;
        }

        public override void Update(bool blockedByUI)
        {
            if (Input.GetKeyDown(_keyCode) && !blockedByUI)
                _downPosition = Input.mousePosition;
        }

        public override void Execute()
        {
            CameraBehaviour.Clicked = CameraBehaviour.Camera.Raycast();

            if (CameraBehaviour.Clicked == null)
            {
                CameraBehaviour.Clicked = new Map.GridElementAdapter(CameraBehaviour.Camera.GetWorldGridPosition(CameraBehaviour.Camera.GetPointerWorldPosition()));
            }
            else
                CameraBehaviour.ObjectClicked = true;
        }

        public override bool IsActive()
        {
            if (Input.GetKeyUp(_keyCode))
            {
                Vector2 offset = Input.mousePosition - _downPosition;
                // With a threshold of 0.01 on a 1920-pixel-wide screen, a release up to 19.2
                // pixels from the press still counts as a click.
                return offset.magnitude <= _screenPercentDragThreshold * Screen.width;
            }

            return false;
        }
    }
}
