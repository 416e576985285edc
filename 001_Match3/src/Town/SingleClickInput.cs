/*
 * Detects taps on town objects. On press it casts the camera ray against the building and blocker
 * layers and sends OnDown to the object it hits. On release it sends OnUp to the pressed object.
 * OnClick is sent only when the release hits that same object and the pointer moved less than 200
 * pixels. Objects without ITownClickable are ignored. Nothing happens while EventSystemController
 * reports it is not active.
 */
using Town.Buildings;
using UnityEngine;
using Utils;

namespace Town
{
    public class SingleClickInput : TownInputBase
    {
        private readonly int _layerMask;

        private Vector3 _mouseDownPos;

        private GameObject _mouseDownGo;
        private readonly float _maxDrag = 200f;

        public SingleClickInput()
        {
            // The mask is built once. A hit on a blocker returns the blocker rather than a
            // building behind it.
            _layerMask = LayerMask.GetMask(Constants.LayerName_TownBuilding, Constants.LayerName_RaycastBlocker);
            Reset();
        }

        public override void OnEnable()
        {
        }

        public override void Update()
        {
            if (!EventSystemController.IsActiveAndEnabled) return;
            
            if (Input.GetMouseButtonDown( 0 ))
            {
                _mouseDownPos = Input.mousePosition;
                _mouseDownGo = GetGameObjectByMousePosRay(_layerMask);
                if (_mouseDownGo != null)
                {
                    Down(_mouseDownGo);
                }
            }
            else if (Input.GetMouseButtonUp( 0 ))
            {
                if(_mouseDownGo != null)
                    Up(_mouseDownGo);
                
                var go = GetGameObjectByMousePosRay(_layerMask);
                var pos = Input.mousePosition;
                // Despite its name, drag is true for short moves. A press at (100, 100) released
                // at (250, 100) moved 150 and counts as a click; a release at (350, 100) moved 250
                // and does not.
                var drag = (Mathf.Abs((_mouseDownPos - pos).magnitude) < _maxDrag);
                if (go != null && go == _mouseDownGo && drag)
                {
                    SingleClick(go);
                }
                // Clearing the pressed object ensures a later release without a hit on press sends
                // no OnUp.
                Reset();
            }
        }

        private void Reset()
        {
            _mouseDownGo = null;
        }

        private void SingleClick(GameObject go)
        {
            var c = go.GetComponent<ITownClickable>();
            c?.OnClick();
        }
        private void Down(GameObject go)
        {
            var c = go.GetComponent<ITownClickable>();
            c?.OnDown();
        }
        private void Up(GameObject go)
        {
            var c = go.GetComponent<ITownClickable>();
            c?.OnUp();
        }
    }
}
