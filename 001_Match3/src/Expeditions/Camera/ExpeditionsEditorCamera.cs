using Expeditions.Map;
using UnityEngine;

namespace Expeditions.Camera
{
    /// <summary>The level editor's pointer over the map: the cell under the pointer, the cell pressed (Entered:
    /// held, Clicked: released) with the left and right buttons this frame.</summary>
    public class ExpeditionsEditorCamera : MonoBehaviour
    {
        public ExpeditionsCamera ExpeditionsCamera;

        public IGridElement Current { get; private set; }
        public IGridElement LeftEntered { get; private set; }
        public IGridElement RightEntered { get; private set; }
        public IGridElement LeftClicked { get; private set; }
        public IGridElement RightClicked { get; private set; }

        private void Update()
        {
            Current = UiManager.IsInputBlockedByUi ? null : ExpeditionsCamera.GetPointerGridElement();
            LeftEntered = Input.GetKey(KeyCode.Mouse0) ? Current : null;
            RightEntered = Input.GetKey(KeyCode.Mouse1) ? Current : null;
            LeftClicked = Input.GetKeyUp(KeyCode.Mouse0) ? Current : null;
            RightClicked = Input.GetKeyUp(KeyCode.Mouse1) ? Current : null;
        }
    }
}
