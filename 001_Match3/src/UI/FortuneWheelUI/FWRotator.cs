using System;
using UnityEngine;

namespace UI.FortuneWheelUI
{
    /// <summary>
    /// Turns the wheel: speeds up to the data's top speed, and on stop slows down evenly so that the asked sector
    /// (sector i stands at i * 360 / SectorsCount) ends under the pointer after the data's extra circles.
    /// OnNewSectorEnter is called each time a new sector passes the pointer.
    /// </summary>
    public class FWRotator : MonoBehaviour
    {
        public FWRotatorData Data;
        public Transform Wheel;
        public int SectorsCount = 8;

        public Action OnNewSectorEnter;

        /// <summary>Degrees the wheel turned in the last frame.</summary>
        public float WheelSpeedPreDeltaTime { get; private set; }

        private bool _rotating;
        private bool _stopping;
        private float _angle;
        private float _speed;
        private float _stopFrom;
        private float _stopDistance;
        private float _stopDuration;
        private float _stopTime;
        private Action _onStopped;

        private float SectorAngle => 360f / SectorsCount;

        public void StartRotation()
        {
            _rotating = true;
            _stopping = false;
            _speed = 0f;
        }

        public void StopRotation(int sectorIndex, Action onStopped)
        {
            _onStopped = onStopped;
            var speed = Mathf.Max(_speed, Data.MaxWheelRollingSpeed * 0.5f);
            var rest = Mathf.Repeat(sectorIndex * SectorAngle - _angle, 360f);
            _stopFrom = _angle;
            _stopDistance = rest + 360f * Mathf.Max(0, Data.AdditionalCirclesToRoll);
            _stopDuration = 2f * _stopDistance / speed * Mathf.Max(0.01f, Data.DecelerationModifier);
            _stopTime = 0f;
            _rotating = true;
            _stopping = true;
        }

        private void Update()
        {
            if (!_rotating)
            {
                WheelSpeedPreDeltaTime = 0f;
                return;
            }

            var previous = _angle;
            if (_stopping)
            {
                _stopTime += Time.deltaTime;
                var t = Mathf.Clamp01(_stopTime / _stopDuration);
                _angle = _stopFrom + _stopDistance * (1f - (1f - t) * (1f - t));
                _speed = 2f * _stopDistance / _stopDuration * (1f - t);
            }
            else
            {
                _speed = Mathf.Min(Data.MaxWheelRollingSpeed, _speed + Data.WheelRollingSpeedAcceleration * Time.deltaTime);
                _angle += _speed * Time.deltaTime;
            }

            WheelSpeedPreDeltaTime = _angle - previous;
            ApplyAngle();

            if (Mathf.FloorToInt(_angle / SectorAngle) != Mathf.FloorToInt(previous / SectorAngle))
            {
                OnNewSectorEnter?.Invoke();
            }

            if (_stopping && _stopTime >= _stopDuration)
            {
                _rotating = false;
                _stopping = false;
                _speed = 0f;
                _angle = Mathf.Repeat(_angle, 360f);
                var onStopped = _onStopped;
                _onStopped = null;
                onStopped?.Invoke();
            }
        }

        private void ApplyAngle()
        {
            var wheel = Wheel != null ? Wheel : transform;
            wheel.localEulerAngles = new Vector3(0f, 0f, -_angle);
        }
    }
}
