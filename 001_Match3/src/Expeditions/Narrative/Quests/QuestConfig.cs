/*
 * Holds an expedition's quest list and reward tiers as a ScriptableObject, and loads or releases
 * quest icons through Addressables. LoadIcons starts one load per quest that has an icon key, each
 * completion writing its sprite into the quest's runtime Icon, and returns one awaiter over all
 * handles. ReleaseIcons applies the same filter to clear and release them.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Expeditions.Palette;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Expeditions.Narrative.Quests
{
	public class QuestConfig : ScriptableObject
	{
		public List<Quest> Quests;

		public List<RewardConfig> Rewards;

		public AsyncAwait<Sprite> LoadIcons()
		{
			var assets = new AsyncAwait<Sprite>();

			Quests.Do_iter(quest =>
			{
				// Quests with no icon reference or an empty runtime key get no load and keep a
				// null Icon.
				if (quest.IconAsset == null || string.IsNullOrEmpty(quest.IconAsset.RuntimeKey.ToString()))
				{
					return;
				}

				var handle = quest.IconAsset.LoadAssetAsync<Sprite>();
				handle.Completed += (h) =>
				{
					quest.Icon = h.Result;
				};
				assets.Add(handle);
			});

			return assets.Await();
		}

		public void ReleaseIcons()
		{
			Quests.Do_iter(quest =>
			{
				if (quest.IconAsset == null || string.IsNullOrEmpty(quest.IconAsset.RuntimeKey.ToString()))
				{
					return;
				}

				quest.Icon = null;
				quest.IconAsset.ReleaseAsset();
			});
		}
	}

	[System.Serializable]
	public class Quest
	{
		public string Id;
		public int Points;

		/// <summary>
		/// Runtime only: filled by LoadIcons and not serialized.
		/// </summary>
		[System.NonSerialized]
		public Sprite Icon;
		public AssetReference IconAsset;

		public QuestType QuestType;

		/// <summary>
		/// Create and destroy quests count an action when either the object id or the brush's
		/// virtual hash matches.
		/// </summary>
		public string TargetObjId;
		public EEBrush TargetBrush;

		/// <summary>
		/// Progress needed to complete. Exploration quests start when TriggerCell becomes visible
		/// and count progress when TargetCell does.
		/// </summary>
		public int ActionsCount;
		public GridPosition TriggerCell;
		public GridPosition TargetCell;

		public string Dialogue_OnStart;
		public string Dialogue_OnFinish;

		public bool MultipleFind;
	}

	/// <summary>
	/// QuestsManager.GainReward records a claimed tier by its index in Rewards.
	/// </summary>
	[System.Serializable]
	public class RewardConfig
	{
		public int Points;
		public List<Reward> Items;
		public bool ExpeditionReward = true;
	}
}
