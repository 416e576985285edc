/*
 * Scene singleton that holds the world camera and its transform. OnValidate fills both fields from
 * this object, and Awake registers the instance. GetCameraGhost clones the camera's object once,
 * marks the clone DontSave so it is not saved with the scene, and returns the same clone
 * afterwards. GetScreenPosition maps world points to screen pixels.
 */
using Weldavo.Core.Singleton;
using UnityEngine;

namespace Town
{
	// ReSharper disable once ArrangeTypeModifiers
	// ReSharper disable once CheckNamespace
	public class WorldCameraLinker : SingleScript<WorldCameraLinker>
	{
		public Transform Transform;
		public Camera Camera;
		private Camera CameraGhost;

		public Camera GetCameraGhost()
		{
			if (CameraGhost == null)
			{
				var ghost = Instantiate(Camera.gameObject).GetComponent<Camera>();
				CameraGhost = ghost;
				ghost.gameObject.hideFlags = HideFlags.DontSave;
			}
			return CameraGhost;
		}

		private void Awake()
		{
			InitInstance(false);
		}

		private void OnValidate()
		{
			if (Transform == null)
				Transform = this.transform;
			if (Camera == null)
				Camera = this.GetComponent<Camera>();
		}

		public Vector2 GetScreenPosition(Vector3 position)
		{
			return Camera.WorldToScreenPoint(position);
		}
	}
}
