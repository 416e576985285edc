using UnityEngine;

namespace Stories.Camera
{
	/// <summary>
	/// Sets the orthographic size of its camera so the designed view fits the screen: the size that shows the
	/// designed height, the one that shows the designed width, or between, as the behaviour beside it matches.
	/// </summary>
	[RequireComponent(typeof(UnityEngine.Camera))]
	internal class CameraOrtosizeScaler : MonoBehaviour
	{
		public float DesignWidth = 1080f;
		public float DesignHeight = 1920f;
		public float PixelsPerUnit = 100f;

		private void Update()
		{
			var camera = GetComponent<UnityEngine.Camera>();
			var behaviour = GetComponent<CameraOrtosizeScalerBehaviour>();
			float match = behaviour != null ? behaviour.GetMatch(this) : 1f;

			float heightSize = DesignHeight / PixelsPerUnit / 2f;
			float widthSize = DesignWidth / PixelsPerUnit / 2f * Screen.height / Mathf.Max(1, Screen.width);
			camera.orthographicSize = Mathf.Lerp(widthSize, heightSize, match);
		}
	}
}
