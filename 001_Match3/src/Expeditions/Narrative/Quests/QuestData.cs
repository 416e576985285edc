/*
 * Serialized quest progress for one expedition: point totals, per-quest states, ids of started
 * quests not yet seen, and indexes of claimed reward tiers. Each QuestState's config is not saved
 * and has to be rebound after loading before IsCompleted or IsQuarterReached can be used.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;

namespace Expeditions.Narrative.Quests
{
	[System.Serializable]
	public class QuestData
	{
		public int Points;
		public int AnimatedPoints;

		/// <summary>
		/// Builds a new list on every read.
		/// </summary>
		public IEnumerable<QuestState> StartedQuests { get { return Quests.Where(a => a.isStarted).ToList(); } }
		public List<string> UnseenStartedQuests = new List<string>();

		public List<QuestState> Quests = new List<QuestState>();
		/// <summary>
		/// Indexes into QuestConfig.Rewards.
		/// </summary>
		public List<int> GainedRewards = new List<int>();
	}

	[System.Serializable]
	public class QuestState
	{
		/// <summary>
		/// Labels passed to the tracker for start, quarter progress and completion.
		/// </summary>
		public const string STARTED = "started";
		public const string PROGRESS = "progress";
		public const string COMPLETE = "complete";

		public string id;
		public int progress;
		public bool isStarted;
		public bool rewardGained;

		[System.NonSerialized]
		public Quest config;

		public bool IsCompleted { get { return progress >= config.ActionsCount; } }

		public bool IsQuarterReached()
		{
			// Assumes progress was just raised by one and reports whether that step crossed 25,
			// 50, 75 or 100 percent. With 8 actions, going to 2 moves from 0.125 to 0.25 and
			// returns true, while going to 3 returns false. With 3 actions, the steps to 1 and to
			// 2 both return true.
			var progressPercentBeforeProgress = (float)(progress - 1) / config.ActionsCount;
			var progressPercentAfterProgress = (float)progress / config.ActionsCount;

			if (progressPercentBeforeProgress < 0.25f && progressPercentAfterProgress >= 0.25f)
				return true;
			if (progressPercentBeforeProgress < 0.5f && progressPercentAfterProgress >= 0.5f)
				return true;
			if (progressPercentBeforeProgress < 0.75f && progressPercentAfterProgress >= 0.75f)
				return true;
			if (progressPercentBeforeProgress < 1f && progressPercentAfterProgress >= 1f)
				return true;

			return false;
		}
	}
}
