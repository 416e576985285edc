using UnityEngine;

namespace Stories.Camera
{
	/// <summary>Tells a CameraOrtosizeScaler how much to fit the height (1) rather than the width (0).</summary>
	internal abstract class CameraOrtosizeScalerBehaviour : MonoBehaviour
	{
		public abstract float GetMatch(CameraOrtosizeScaler cameraOrtosizeScaler);
	}
}
