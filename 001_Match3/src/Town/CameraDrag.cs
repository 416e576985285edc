/*
 * Moves the world camera from camera states. The states come from the static CameraDragInput event
 * or from screen offsets. OnEnable finds the WorldCameraLinker, sets its field of view and
 * subscribes; OnDisable unsubscribes. Every state has its rotation clamped to MaxRotation before
 * the selected RotateCameraBehaviorBase applies it to the linker's transform.
 */
using UnityEngine;

namespace Town
{
	// ReSharper disable once ArrangeTypeModifiers
	[ExecuteInEditMode]
	public class CameraDrag : MonoBehaviour
	{
		[SerializeField] private RotateCameraBehaviorBase _rotateCameraBehavior;
		[SerializeField] private CameraStateData _currentState;

		[SerializeField] private WorldCameraLinker _cameraLinker;

		public Vector2 PositionFactor;
		public Vector2 RotationFactor;
		public float CameraFOV = 60f;
		public CameraRotation MaxRotation = new CameraRotation(1f, 1f);
		public float Speed = 1f;
		public bool AnimateInEditor = true;

		private void OnEnable()
		{
			_cameraLinker = FindObjectOfType<WorldCameraLinker>();
			if (_cameraLinker != null)
			{
				_currentState = new CameraStateData(_cameraLinker.Transform);
				_cameraLinker.Camera.fieldOfView = CameraFOV;
			}

			// The event is static and shared, so the unsubscribe in OnDisable is what stops a
			// disabled instance from still reacting.
			CameraDragInput.OnDragInput += OnDragInput;
		}

		private void OnDragInput(CameraStateData data)
		{
			WithInput(data);
		}

		private void OnDisable()
		{
			CameraDragInput.OnDragInput -= OnDragInput;
		}

		public void Reset()
		{
			// Inputs of 0, 0 convert to a zero position and zero rotation.
			WithInput(0, 0);
		}

		public void WithInput(float x, float y)
		{
			var state = new ConvertInputPositionToCameraState(PositionFactor, RotationFactor)
				.Convert(x, y);

			WithInput(state);
		}

		public void WithInput(CameraStateData data)
		{
			if (_cameraLinker == null) return;
			
			// This changes the caller's object in place. For example, with MaxRotation (1, 1), a
			// horizontal rotation of 3.2 becomes 1.
			data.SetMaxRotation(MaxRotation);
			_rotateCameraBehavior.Apply(data, _cameraLinker.Transform);
		}
	}

	public class CameraStateData
	{
		public Vector2 Position;
		public CameraRotation Rotation;

		public CameraStateData(Transform cameraPivot)
		{
			// The Vector3 to Vector2 conversion drops z.
			Position = cameraPivot.position;
			Rotation = new CameraRotation(cameraPivot);
		}

		public CameraStateData(Vector2 position, CameraRotation cameraRotation)
		{
			Position = position;
			Rotation = cameraRotation;
		}

		public void SetMaxRotation(CameraRotation data)
		{
			Rotation.Horizontal = Mathf.Clamp(Rotation.Horizontal, -data.Horizontal, data.Horizontal);
			Rotation.Vertical = Mathf.Clamp(Rotation.Vertical, -data.Vertical, data.Vertical);
		}
	}

	[System.Serializable]
	public class CameraRotation
	{
		public float Horizontal;
		public float Vertical;

		public CameraRotation(Transform cameraPivot)
		{
			// eulerAngles values lie between 0 and 360, so a pitch of -10 degrees is read as 350.
			Horizontal = cameraPivot.eulerAngles.y;
			Vertical = cameraPivot.eulerAngles.x;
		}

		public CameraRotation(float horizontal, float vertical)
		{
			Horizontal = horizontal;
			Vertical = vertical;
		}
	}
}
