/*
 * Holds the loaded tournament settings, place rewards and bonus score mapping, each with a lookup.
 */
namespace LoadableContent.Tournament
{
	using System;
	using System.Collections.Generic;
	using Weldavo.Core.Extensions;
	using LoadableContent.Core;
	using global::Match3;
	using Newtonsoft.Json;
	using global::UI.Common.RewardModule;

	public class TournamentConfig : LCConfig
	{
		public List<TournamentSettings> Settings;
		public List<RewardConfig> Rewards;
		public List<BonusConfig> Mapping;

		public TournamentSettings GetSettings(TournamentType type)
		{
			return Settings.FirstOrDefault(settings => settings.Type == type);
		}
		
		/// <summary>
		/// Keeps the last entry in list order whose Place is not above place and stops at the first
		/// larger one, so Rewards must be sorted by Place. With Places 1, 2, 4, place 3 gets the
		/// entry for 2; a place below the first gets null.
		/// </summary>
		public RewardConfig GetRewardConfig(int place)
		{
			RewardConfig reward = null;
			foreach (var rewardConfig in Rewards)
			{
				if (rewardConfig.Place > place)
				{
					break;
				}

				reward = rewardConfig;
			}
			return reward;
		}

		/// <summary>
		/// A bonus with no mapping entry scores 1.
		/// </summary>
		public int GetScore(BonusType bonus)
		{
			foreach (var bonusConfig in Mapping)
			{
				if (bonusConfig.Bonus == bonus) return bonusConfig.Score;
			}
			return 1;
		}

	}

	[Serializable]
	public class TournamentSettings
	{
		public TournamentType Type;
		public int InitialScore;
		public string Dialogue;
	}

	[Serializable]
	public class RewardConfig
	{
		public ChestType Type;
		public int Place;
		public List<Reward> Items;
	}

	[Serializable]
	public class BonusConfig
	{
		public BonusType Bonus;
		public int Score;
	}
}
