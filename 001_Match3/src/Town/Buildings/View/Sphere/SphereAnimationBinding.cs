/*
 * Serializable, non-generic AnimationBinding closed over SphereAnimation, adding no members.
 */
using GAF;
using System;
using UnityEngine;

namespace Town.Buildings.View.Sphere
{
	[Serializable]
	public class SphereAnimationBinding : AnimationBinding<SphereAnimation>
	{
	}
}
