/*
 * Serializable data shapes for tournaments: a config holding leagues, each league holding reward
 * tiers keyed by place ranges, plus the leaderboard payload parsed from JSON. Reward and
 * requirement entries are kept as separate strings and are turned into objects only on request, by
 * joining them with newlines and handing the result to GameDataDeserializeHelper. TournamentData
 * carries raw JSON that GetData parses into LeaderBoardData, whose Index selects the current
 * player's row in Leaderboard. The DeepCopy methods duplicate every row, so a snapshot can be
 * edited without touching the live board.
 */
using Welrafen.Managers;
using Welrafen.MCMU.GD;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Match3;

namespace Offers
{
	[System.Serializable]
	public class TournamentReward 
	{
		[UnityEngine.SerializeField]
		public TournamentRewardTypes _id;
		[UnityEngine.SerializeField]
		public int _placeFrom;
		[UnityEngine.SerializeField]		
		public int _placeTo;
		[UnityEngine.SerializeField]
		public List<string> _rewards;
		[UnityEngine.Tooltip("Default to true")]
		[UnityEngine.SerializeField]
		public bool _hasAsset = true;

		/// <summary>
		/// Each _rewards entry is one line of reward text, so two entries "a" and "b" reach the
		/// helper as the single input "a\nb".
		/// </summary>
		public List<Reward> GetRewards()
		{
			string joinedString = string.Join("\n", _rewards.ToArray());
			return GameDataDeserializeHelper.DeserializeToListReward(joinedString);
		}

		public int PlaceFrom => _placeFrom;

		public int PlaceTo => _placeTo;

		public TournamentRewardTypes Id => _id;

		public bool HasAsset => _hasAsset;

		/// <summary>
		/// Both bounds are inclusive: a tier with _placeFrom 4 and _placeTo 10 matches places 4
		/// through 10, and a tier whose _placeFrom exceeds _placeTo matches nothing.
		/// </summary>
		public bool Contains(int place)
		{
			return place >= _placeFrom && place <= _placeTo;
		}
	}

	[System.Serializable]
	public class TournamentLeagueParams
	{
		[UnityEngine.SerializeField]
		public int _uid;
		[UnityEngine.SerializeField]
		public int _promoteFromPlace;
		[UnityEngine.SerializeField]
		public bool _defaultRewards;
		[UnityEngine.SerializeField]
		public int _demoteFromPlace;
		[UnityEngine.SerializeField]
		public List<TournamentReward> _rewards;

		public int Uid => _uid;

		public int PromoteFromPlace => _promoteFromPlace;

		public int DemoteFromPlace => _demoteFromPlace;

		public bool DefaultRewards => _defaultRewards;

		public List<TournamentReward> Rewards => _rewards;		
	}

	[System.Serializable]
	public class TOScoreByBonusType
	{
		public BonusType bonus;
		public int score;
	}

	[System.Serializable]
	public class TournamentConfig : GameDataTemplateBase
	{
		[UnityEngine.SerializeField]
		public int _rewardNotificationSeconds;
		[UnityEngine.SerializeField]
		public int _initRewardScore;
		[UnityEngine.SerializeField]
		public bool _withLeagues;
		[UnityEngine.SerializeField]
		public TournamentTypes _tournamentType;
		[UnityEngine.SerializeField]
		public TOBonusType _bonus;
		[UnityEngine.SerializeField]
		public ChipColor _color;
		[UnityEngine.SerializeField]
		public bool _restartIfActive;
		[UnityEngine.SerializeField]
		public bool _autoActive;
		[UnityEngine.SerializeField]
		public bool _autoOpenOnActive;
		[UnityEngine.SerializeField]
		public bool _closeIfCannotStart;
		[UnityEngine.SerializeField]
		public List<TournamentLeagueParams> _leagues;
		[UnityEngine.SerializeField]
		public List<string> _requirements;		
		[UnityEngine.SerializeField]
		public List<TOScoreByBonusType> _scoreByBonusType;		
		[UnityEngine.SerializeField]
		public string _initialDialogueId;
		public List<OfferTriggerType> Triggers;

		public TournamentConfig(string id) : base(id)
		{			
		}

		public TournamentConfig()
		{
		}

		public int  RewardNotificationSeconds => _rewardNotificationSeconds;

		public int InitRewardScore => _initRewardScore;

		public bool WithLeagues => _withLeagues;

		public TournamentTypes TournamentType => _tournamentType;

		public TOBonusType Bonus => _bonus;

		public ChipColor Color => _color;

		public bool RestartIfActive => _restartIfActive;
		
		public bool AutoActive => _autoActive;
		
		public bool AutoOpenOnActive => _autoOpenOnActive;

		public bool CloseIfCannotStart => _closeIfCannotStart;

		/// <summary>
		/// ToList builds a new list on every access, so adding or removing items on the result
		/// leaves _leagues unchanged, though the league objects themselves are shared.
		/// </summary>
		public List<TournamentLeagueParams> Leagues => _leagues.ToList();
		
		public string InitialDialogueId => _initialDialogueId;

		/// <summary>
		/// Uses the same newline-join pattern as TournamentReward.GetRewards, here for requirement
		/// lines.
		/// </summary>
		public List<IGDRequirement> GetRequirements()
		{
			string joinedString = string.Join("\n", _requirements.ToArray());
			return GameDataDeserializeHelper.DeserializeToListGDRequirements(joinedString);
		}		

		/// <summary>
		/// Both validation overrides are empty, so this config performs no self or reference
		/// checks.
		/// </summary>
		public override void ValidateSelf()
		{		
		}

		public override void ValidateReferences(GameData gameData)
		{
		}
	}

	[System.Serializable]
	public class LeaderBoardItemData
	{
		[JsonProperty("name")]
		public string Name;

		[JsonProperty("photoURL")]
		public string PhotoURL;

		[JsonProperty("place")]
		public int Place;

		[JsonProperty("score")]
		public int Score;

		public LeaderBoardItemData(string name, string avatarUri, int place, int score)
		{
			Name = name;
			PhotoURL = avatarUri;
			Place = place;
			Score = score;
		}

		/// <summary>
		/// Copies all four fields into a new instance; since they are strings and ints, later edits
		/// to Place or Score on the copy do not reach the original.
		/// </summary>
		public LeaderBoardItemData DeepCopy()
		{
			var rv = new LeaderBoardItemData(Name, PhotoURL, Place, Score);
			return rv;
		}
	}

	[System.Serializable]
	public class LeaderBoardData
	{
		[JsonProperty("leaderboard")]
		public LeaderBoardItemData[] Leaderboard;

		[JsonProperty("index")]
		public int Index;

		public LeaderBoardData(int index, LeaderBoardItemData[] leaderboard)
		{
			Leaderboard = leaderboard;
			Index = index;
		}

		public LeaderBoardData DeepCopy()
		{
			// Copies row by row rather than sharing the array, so TOModel can rewrite places and
			// scores on the copy while the live board keeps its own values.
			return new LeaderBoardData(Index, Leaderboard.Select(e => e.DeepCopy()).ToArray());
		}
	}

	public class TournamentData 
	{
		/// <summary>
		/// The parameterless constructor leaves both ids at 0; only JsonData carries a JsonProperty
		/// name.
		/// </summary>
		public readonly int internalUserID;
		public readonly int leaderboardID;
		[JsonProperty("data")] 
		public string JsonData;

		public TournamentData() { }

		public TournamentData(int internalUserId, int leaderboardId)
		{
			internalUserID = internalUserId;
			leaderboardID = leaderboardId;
		}
		
		/// <summary>
		/// Parses JsonData using the "leaderboard" and "index" property names declared on
		/// LeaderBoardData.
		/// </summary>
		public LeaderBoardData GetData()
		{
			return Welrafen.Helpers.JSON.JsonHelper.Deserialize<LeaderBoardData>(JsonData);
		}
	}	
}
