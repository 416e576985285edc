/*
 * Turns device tilt into camera rotation. Each frame it low-pass filters the x and z of
 * Input.acceleration, multiplies them by _factor, writes them into one shared state's horizontal
 * and vertical rotation, and broadcasts that state through OnDragInput. OnEnable seeds the filter
 * with the raw reading so there is no initial glide.
 */
using UnityEngine;

namespace Town
{
	// ReSharper disable once ArrangeTypeModifiers
	internal class AccelerometerInput : CameraDragInput
	{
		private static float AccelerometerUpdateInterval = 1.0f / 60.0f;
		private static float LowPassKernelWidthInSeconds = 1.5f;

		private float _factor = 5f;
		private float _smoothFactorH = 15f;
		private float _smoothFactorV = 30f;

		private Vector3 _lowPassValue = Vector3.zero;
		private CameraStateData _state = new CameraStateData(Vector2.zero, new CameraRotation(0f, 0f));

		public override void OnEnable()
		{
			Instant();
		}

		public override void Update()
		{
			With(LowPassFilterAccelerometer());
		}

		private void With(Vector3 vector)
		{
			var vector3 = vector * _factor;
			// CameraRotation is a class, so these edits change _state itself. Its position is
			// never set and stays zero.
			var rotation = _state.Rotation;
			rotation.Horizontal = vector3.x;
			rotation.Vertical = vector3.z;

			OnDragInput.Invoke(_state);
		}

		private void Instant()
		{
			_lowPassValue = Input.acceleration;
			With(_lowPassValue);
		}

		private Vector3 LowPassFilterAccelerometer()
		{
			// (1/60) / 1.5 ≈ 0.0111. Multiplied by 15 this gives about 0.17 horizontally, and by
			// 30 about 0.33 vertically, so each frame the filtered value covers that share of the
			// gap to the raw reading.
			float lowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
			_lowPassValue.x = Mathf.Lerp(_lowPassValue.x, Input.acceleration.x, lowPassFilterFactor * _smoothFactorH);
			_lowPassValue.z = Mathf.Lerp(_lowPassValue.z, Input.acceleration.z, lowPassFilterFactor * _smoothFactorV);

			return _lowPassValue;
		}
	}
}
