/*
 * Subclasses PlayableTrack, adding only an Update method that logs a fixed message.
 */
using UnityEngine;
using UnityEngine.Timeline;

namespace Comics
{
	public class PlayableTest : PlayableTrack
	{
		private void Update()
		{
			Debug.Log("aaaa");
		}
	}
}
