/*
 * Provides the interchangeable ways CameraDrag applies a state to the camera pivot.
 * RotateCameraBehavior writes the angles and local x and y straight onto the pivot.
 * RotateCameraAroundDriver ignores the position and instead orbits the pivot around a point
 * _distance ahead of a fixed start pose. It turns first about world up by the horizontal value,
 * then about world right by the vertical value, and keeps both points for the gizmo.
 */
using UnityEngine;

namespace Town
{
	// ReSharper disable once ArrangeTypeModifiers
	internal class RotateCameraAroundDriver : RotateCameraBehaviorBase
	{
		[SerializeField] private float _distance;
		private Vector3 _lastFrom;

		private Vector3 _lastTo;

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(_lastTo, 0.3f);
			Gizmos.DrawLine(_lastFrom, _lastTo);
		}

		public override void Apply(CameraStateData data, Transform cameraPivot)
		{
			// The pose is reset on every call, so rotations are absolute rather than added to the
			// previous frame's result.
			ResetCameraTransform(cameraPivot);

			var rotationPoint = GetRotationPoint(cameraPivot);
			// With _distance 10, the point is the origin. A horizontal value of 90 moves the pivot
			// from (0, 0, -10) to (-10, 0, 0), and it then faces the origin.
			cameraPivot.RotateAround(rotationPoint, Vector3.up, data.Rotation.Horizontal);
			cameraPivot.RotateAround(rotationPoint, Vector3.right, data.Rotation.Vertical);

			_lastFrom = cameraPivot.position;
			_lastTo = rotationPoint;
		}

		private static void ResetCameraTransform(Transform cameraPivot)
		{
			cameraPivot.position = new Vector3(0, 0, -10);
			cameraPivot.eulerAngles = new Vector3();
		}

		private Vector3 GetRotationPoint(Transform cameraPivot)
		{
			var origin = cameraPivot.position;
			var direction = _distance * cameraPivot.forward;
			return origin + direction;
		}
	}

	// ReSharper disable once ArrangeTypeModifiers
	internal class RotateCameraBehavior : RotateCameraBehaviorBase
	{
		public override void Apply(CameraStateData data, Transform cameraPivot)
		{
			// The two-argument Vector3 leaves z at 0, so there is no roll. Vertical becomes pitch
			// and Horizontal becomes yaw.
			cameraPivot.eulerAngles = new Vector3(data.Rotation.Vertical, data.Rotation.Horizontal);
			cameraPivot.localPosition = new Vector3(data.Position.x, data.Position.y, cameraPivot.localPosition.z);
		}
	}

	// ReSharper disable once ArrangeTypeModifiers
	internal abstract class RotateCameraBehaviorBase : MonoBehaviour
	{
		public abstract void Apply(CameraStateData data, Transform cameraPivot);
	}
}
