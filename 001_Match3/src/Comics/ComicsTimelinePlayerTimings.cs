/*
 * Asset holding the timeline segments, in seconds, that ComicsTimelinePlayer plays one at a time,
 * pausing between them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Comics
{
	[CreateAssetMenu(menuName = "SYTAREX/Comics/ComicsTimelinePlayerTimings")]
	public class ComicsTimelinePlayerTimings : ScriptableObject
	{
		[Serializable]
		public class Part
		{
			public float StartTime;

			public float EndTime;
		}

		[SerializeField]
		public List<Part> Parts = new List<Part>();
	}
}
