/*
 * Pans the camera by dragging with a key or a single touch, with inertia after release. Update
 * tracks the press and marks a drag once the pointer passes a threshold fraction of the screen
 * width. It also records the pointer delta each frame. After a released drag, the last delta
 * becomes a speed that decays each frame until it falls below the minimum. Execute turns the
 * current delta into a camera move scaled by zoom.
 */
using UnityEngine;

namespace Expeditions.ExpeditionsInput
{
    public class DragInput: InputBase
    {
        private readonly KeyCode _keyCode;

        bool _down = false, _canDrag = false, _dragging = false, _inertia = false;
        private readonly float _screenPercentDragThreshold;
        private readonly float _decelerationRate;
        private readonly float _minSpeed;
        Vector3 _start, _previous, _delta, _speed;
        
        public DragInput(KeyCode keyCode, float screenPercentDragThreshold, float decelerationRate, float minSpeed)
        {
            _keyCode = keyCode;
            _screenPercentDragThreshold = screenPercentDragThreshold;
            _previous = Input.mousePosition;
            _decelerationRate = decelerationRate;
            _minSpeed = minSpeed;
        }

        public override void Update(bool blockedByUI)
        {
            // A second touch counts as a release, and since inertia needs at most one touch,
            // pinching ends the drag without coasting.
            if (Input.GetKeyUp(_keyCode) || Input.touchCount > 1)
            {
                if (_down)
                {
                    _down = false;

                    if (_canDrag)
                    {
                        _canDrag = false;
                        
                        if (Input.touchCount <= 1 && _dragging && !blockedByUI)
                        {
                            _inertia = true;
                            _speed = _delta;
                        }
                    }

                    _dragging = false;
                }
            }

            // The release handling above runs even when UI blocks input, so a drag that ends over
            // UI still stops; it just gets no inertia.
            if (blockedByUI) return;
            
            if (Input.GetKeyDown(_keyCode))
            {
                FinishInertia();
                _start = Input.mousePosition;
                _previous = _start;
                _down = true;
            }

            if (_down)
            {
                if (!_canDrag)
                {
                    Vector2 offset = Input.mousePosition - _start;

                    if (offset.magnitude > _screenPercentDragThreshold * Screen.width)
                    {
                        _canDrag = true;
                    }
                }
                
                var mousePosition = Input.mousePosition;
                _delta = mousePosition - _previous;
                _previous = Input.mousePosition;
            }
            else if (_inertia)
            {
                _delta = _speed;
                // With a rate of 0.1, a speed of 20 pixels per frame becomes 18, then 16.2, and so
                // on until it drops under the minimum.
                _speed *= 1f - _decelerationRate;

                if (_speed.sqrMagnitude >= Mathf.Pow(_minSpeed, 2))
                {
                    // Inertia continues only while no finger is down or the single touch is
                    // ending; touching the screen again stops it.
                    if (Input.touchCount == 0 ||
                        (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended))
                        return;
                }
                
                FinishInertia();
            }
        }

        void FinishInertia()
        {
            _speed = Vector3.zero;
            _inertia = false;
        }
        
        public override void Execute()
        {
            if (!_dragging && _canDrag)
                _dragging = true;
            
            var drag = DragDelta();
            var dragDirection = new Vector3(drag.x, -drag.y);
            // Multiplying by orthographic size moves the same share of the view at any zoom, and
            // dividing by screen width turns pixels into a screen fraction. Both axes end up
            // negated, so the map follows the pointer.
            Vector3 delta = CameraBehaviour.Camera.Speed * CameraBehaviour.Camera.Camera.orthographicSize * dragDirection;
            delta = new Vector3(-delta.x / Screen.width, delta.y / Screen.width);
            CameraBehaviour.Camera.SetPositionDelta(delta);
        }

        public override bool IsActive() => _canDrag || _inertia;

        private Vector3 DragDelta()
        {
            return _delta;
        }
    }
}
