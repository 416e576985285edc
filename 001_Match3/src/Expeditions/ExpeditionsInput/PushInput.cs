/*
 * Scrolls the camera while the left mouse button is held and the pointer sits near a screen edge,
 * moving at the camera's push speed per second.
 */
using UnityEngine;

namespace Expeditions.ExpeditionsInput
{
    public class PushInput : InputBase
    {
        public override void Update(bool blockedByUI)
        {}

        public override void Execute()
        {
            var delta = DragDelta();
            CameraBehaviour.Camera.SetPositionDelta(delta * Time.deltaTime);
        }

        public override bool IsActive()
        {
            return Input.GetKey(KeyCode.Mouse0);
        }

        private Vector3 DragDelta()
        {
            var speed = CameraBehaviour.Camera.PushSpeed;
            var width = CameraBehaviour.Camera.PushPercent;

            // The edge band uses screen height for both axes; with a push percent of 0.05 on a
            // 1080-pixel-high screen, it is 54 pixels wide.
            var widthInPixels = Screen.height * width;
            var offset = new Vector3();

            float x = Input.mousePosition.x;
            float y = Input.mousePosition.y;
            
            if (x < widthInPixels)
                offset.x -= speed;
            else if (x > Screen.width - widthInPixels)
                offset.x += speed;
            
            if (y < widthInPixels)
                offset.y -= speed;
            else if (y > Screen.height - widthInPixels)
                offset.y += speed;

            return offset;
        }

        public override bool Break() => false;
    }
}
