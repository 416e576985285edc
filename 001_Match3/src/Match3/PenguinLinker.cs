using UnityEngine;

namespace Match3 {
public class PenguinLinker : MonoBehaviour
{
	[SerializeField] private Animator animation;
		
	//idle animation time
	private float nextIdleTime;

	public void PlayFall()
	{
		ResetIdleTriggers(); // it was set triggers on prev state
		animation.Play("penguin_drop");
	}

	public void PlayLanding()
	{
		ResetIdleTriggers(); // it was set triggers on prev state
		animation.Play("penguin_landing");
		GenerateNextIdleTime(0.3f);
	}

	/// <summary>
	/// Pushing nextIdleTime to MaxValue stops Update from firing an idle until GenerateNextIdleTime
	/// runs again. After PlayFall that happens only on landing.
	/// </summary>
	private void ResetIdleTriggers()
	{
		animation.ResetTrigger("PlayIdle2");
		animation.ResetTrigger("PlayIdle3");
		nextIdleTime = float.MaxValue;
	}

	private void GenerateNextIdleTime(float delta)
	{
		// The next idle comes 8 to 13 seconds ahead plus delta. After landing that is 8.3 to 13.3.
		nextIdleTime = Time.time + 5 + Random.Range(3f, 8f) + delta;
	}

	private void Update()
	{
		if (Time.time >= nextIdleTime)
		{
			PlayRandomIdle();
		}
	}

	private void PlayRandomIdle()
	{
		int idleIndex = Mathf.RoundToInt(Random.value) + 2; // idle2 or idle3
		animation.SetTrigger("PlayIdle" + idleIndex);
		// Idles then repeat every 11 to 16 seconds.
		GenerateNextIdleTime(3);
	}
}
}
