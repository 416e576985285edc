/*
 * Maps a screen offset to a camera state. Each axis is divided by half the screen size, clamped to
 * -1..1, then multiplied by the position and rotation factors. With a screen 1080 wide, x = 270
 * gives 0.5, which becomes 2 with PositionFactor.x 4. An offset of half the screen or more
 * saturates at ±1.
 */
using UnityEngine;

namespace Town
{
	internal class ConvertInputPositionToCameraState
	{
		private readonly Vector2 _positionFactor;
		private readonly Vector2 _rotationFactor;

		public ConvertInputPositionToCameraState(Vector2 positionFactor, Vector2 rotationFactor)
		{
			_positionFactor = positionFactor;
			_rotationFactor = rotationFactor;
		}

		public CameraStateData Convert(float x, float y)
		{
			var horizontal = new Converter(Screen.width, x);
			var vertical = new Converter(Screen.height, y);

			// Both multipliers are 1, so they leave the results unchanged.
			float posFactor = 1;
			float rotFactor = 1;
			return new CameraStateData(new Vector2(
					horizontal.Normalize(posFactor * _positionFactor.x),
					vertical.Normalize(posFactor * _positionFactor.y)),
				new CameraRotation(
					horizontal.Normalize(rotFactor * _rotationFactor.x),
					vertical.Normalize(rotFactor * _rotationFactor.y)
				)
			);
		}

		private class Converter
		{
			private readonly float _full;
			private readonly float _current;

			public Converter(float full, float current)
			{
				_full = full;
				_current = current;
			}

			public float Normalize()
			{
				var half = _full / 2;
				return Mathf.Clamp(_current / half, -1, 1);
			}

			public float Normalize(float factor)
			{
				return Normalize() * factor;
			}
		}
	}
}
