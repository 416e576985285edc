/*
 * Blends two camera states using separate fractions per axis. stateHorizontal drives position x
 * and horizontal rotation; stateVertical drives position y and vertical rotation. Mathf.Lerp
 * clamps each fraction to 0..1, so from x 0 to x 10 at 0.25 gives 2.5. Angles are blended as plain
 * numbers, not along the shortest arc.
 */
using UnityEngine;

namespace Town
{
	internal class CameraStateLerper
	{
		private readonly CameraStateData _from;
		private readonly CameraStateData _to;
		private readonly float _stateHorizontal;
		private readonly float _stateVertical;

		internal CameraStateLerper(CameraStateData from, CameraStateData to, float stateHorizontal,
			float stateVertical)
		{
			_from = from;
			_to = to;
			_stateHorizontal = stateHorizontal;
			_stateVertical = stateVertical;
		}

		public CameraStateData Lerp()
		{
			var position = new Vector2(
				Mathf.Lerp(_from.Position.x, _to.Position.x, _stateHorizontal),
				Mathf.Lerp(_from.Position.y, _to.Position.y, _stateVertical)
			);

			var rotation = new CameraRotation(
				Mathf.Lerp(_from.Rotation.Horizontal, _to.Rotation.Horizontal, _stateHorizontal),
				Mathf.Lerp(_from.Rotation.Vertical, _to.Rotation.Vertical, _stateVertical)
			);

			return new CameraStateData(position, rotation);
		}
	}
}
