/*
 * Declares an empty PlayableBehaviour subclass that adds no playable logic.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Comics
{
	public class PlayableBehaviourTest : PlayableBehaviour
	{
	}
}
