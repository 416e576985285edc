/*
 * When enabled, starts every animator in its listed state at one shared random normalized time,
 * using the core's random source or zero without an instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3 {
public class TeleportObjectLinker : MonoBehaviour
{
	[SerializeField] private List<Animator> animators;
	[SerializeField] private List<string> statesNames;

	private void OnEnable()
	{
		float random = GetRandom();
		for (int i = 0; i < animators.Count; i++)
		{
			animators[i].Play(statesNames[i], 0, random);
		}
	}

	private static float GetRandom()
	{
		if (!M3Core.HaveInstance)
			return 0;

		return (float) M3Core.Instance.Random.NextDouble();
	}
}
}
