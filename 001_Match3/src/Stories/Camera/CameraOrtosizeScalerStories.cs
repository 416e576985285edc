/*
 * Chooses a match of 0 when the screen aspect is below CriticalFactor, and 1 when it is at or
 * above it.
 */
namespace Stories.Camera
{
	internal class CameraOrtosizeScalerStories : CameraOrtosizeScalerBehaviour
	{
		private const float CriticalFactor = 1.7677778f;
		
		public override float GetMatch(CameraOrtosizeScaler cameraOrtosizeScaler)
		{
			return ScreenHelper.Aspect < CriticalFactor ? 0f : 1f;
		}
	}
}
