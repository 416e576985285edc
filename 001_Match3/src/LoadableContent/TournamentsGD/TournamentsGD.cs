/*
 * Holds the data types for tournaments. TournamentConfig is Unity-serialized and holds leagues,
 * whose rewards cover inclusive place ranges, plus per-bonus scores and requirement strings that
 * are deserialized on demand. LeaderBoardData and LeaderBoardItemData map server JSON through
 * their JsonProperty names. TournamentData wraps a server reply whose JsonData string holds a
 * leaderboard. The DeepCopy methods build new objects, so a snapshot kept for the UI does not
 * change when the live board is edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrafen.MCMU.GD;
using Match3;
using Newtonsoft.Json;
using UnityEngine;

namespace LoadableContent.TournamentsGD
{
    [Serializable]
    public class TournamentReward
    {
        [SerializeField] public TournamentRewardTypes _id;
        [SerializeField] public int _placeFrom;
        [SerializeField] public int _placeTo;
        [SerializeField, Tooltip("Default to true")] public bool _hasAsset = true;
        [SerializeField] public List<string> _rewards;
        
        /// <summary>
        /// Joins the stored lines with newlines and deserializes them on every call, returning a
        /// new list each time.
        /// </summary>
        public List<Reward> GetRewards()
        {
            return GameDataDeserializeHelper.DeserializeToListReward(string.Join("\n", _rewards.ToArray()));
        }

        public int PlaceFrom => _placeFrom;

        public int PlaceTo => _placeTo;

        public TournamentRewardTypes Id => _id;
        
        public bool HasAsset => _hasAsset;
        
        public bool Contains(int place)
        {
            // Both ends are inclusive. For example, a range of 4 to 10 contains 4 and 10 but not
            // 11, and a range with _placeFrom greater than _placeTo contains nothing.
            return _placeFrom <= place && place <= _placeTo;
        }
    }
    
    [Serializable]
    public class TournamentLeagueParams
    {
        [SerializeField] public int _uid;
        [SerializeField] public int _promoteFromPlace;
        [SerializeField] public bool _defaultRewards;
        [SerializeField] public int _demoteFromPlace;
        [SerializeField] public List<TournamentReward> _rewards;

        public int Uid => _uid;

        public int PromoteFromPlace => _promoteFromPlace;

        public int DemoteFromPlace => _demoteFromPlace;

        public bool DefaultRewards => _defaultRewards;

        public List<TournamentReward> Rewards => _rewards;
    }
    
    
    
    [Serializable]
    public class TOScoreByBonusType
    {
        public BonusType bonus;
        public int score;
    }

    [Serializable]
    public class TournamentConfig : GameDataTemplateBase, LoadableContent.Core.ILCConfig
    {
        [SerializeField] public int _rewardNotificationSeconds;
        [SerializeField] public int _initRewardScore;
        [SerializeField] public bool _withLeagues;
        [SerializeField] public TournamentTypes _tournamentType;
        [SerializeField] public TOBonusType _bonus;
        [SerializeField] public ChipColor _color;
        [SerializeField] public bool _restartIfActive;
        [SerializeField] public bool _autoActive;
        [SerializeField] public bool _autoOpenOnActive;
        [SerializeField] public bool _closeIfCannotStart;
        [SerializeField] public List<TournamentLeagueParams> _leagues;
        [SerializeField] public List<string> _requirements;
        [SerializeField] public List<TOScoreByBonusType> _scoreByBonusType;
        [SerializeField] public string _initialDialogueId;
        
        public int RewardNotificationSeconds => _rewardNotificationSeconds;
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
        /// ToList returns a new list on every access, so adding or removing leagues through it
        /// leaves the config unchanged. The league objects inside are the same instances.
        /// </summary>
        public List<TournamentLeagueParams> Leagues => _leagues.ToList();
        public string InitialDialogueId => _initialDialogueId;

        public List<IGDRequirement> GetRequirements()
        {
            // Uses the same newline join as reward parsing, so each string in _requirements is one
            // line of input.
            return GameDataDeserializeHelper.DeserializeToListGDRequirements(string.Join("\n", _requirements.ToArray()));
        }
        public List<OfferTriggerType> Triggers;
        
        public TournamentConfig(string id) : base(id)
        {
            
        }

        public TournamentConfig()
        {
            
        }

        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
    
    [Serializable]
    public class LeaderBoardItemData
    {
        [JsonProperty("name")] public string Name;
        [JsonProperty("photoURL")] public string PhotoURL;
        /// <summary>
        /// TOModel.RecalculatePlaces rewrites this as a shared rank, so equal scores can hold the
        /// same place.
        /// </summary>
        [JsonProperty("place")] public int Place;
        [JsonProperty("score")] public int Score;
        
        public LeaderBoardItemData(string name, string avatarUri, int place, int score)
        {
            this.Name = name;
            this.PhotoURL = avatarUri;
            this.Place = place;
            this.Score = score;
        }

        public LeaderBoardItemData DeepCopy()
        {
            // Strings are immutable, so a field copy fully separates the copy from the original.
            return new LeaderBoardItemData(Name, PhotoURL, Place, Score);
        }
    }
    
    [Serializable]
    public class LeaderBoardData
    {
        [JsonProperty("leaderboard")] public LeaderBoardItemData[] Leaderboard;
        
        // Индекс игрока, начиная с 0
        [JsonProperty("index")] public int Index;
        
        public LeaderBoardData(int index, LeaderBoardItemData[] leaderboard)
        {
            this.Leaderboard = leaderboard;
            this.Index = index;
        }

        public LeaderBoardData DeepCopy()
        {
            // Copies every row as well as Index. This is what lets TOModel keep an old board whose
            // rows do not change when the live board is rescored or reordered.
            return new LeaderBoardData(Index, Leaderboard.Select(e => e.DeepCopy()).ToArray());
        }
    }

    public class TournamentData
    {
        /// <summary>
        /// The ID fields come from the server reply; TOModel treats positive values in both as
        /// "joined" once a command stores them.
        /// </summary>
        public readonly int internalUserID;
        public readonly int leaderboardID;
        [JsonProperty("data")] public string JsonData;
        public readonly int avgSpent;
        public readonly long regDate;
        public readonly int lastMonthVisitis;
        public readonly string payerType;
        public readonly string activityType;

        public TournamentData()
        {
        }

        public TournamentData(int internalUserId, int leaderboardId)
        {
            this.internalUserID = internalUserId;
            this.leaderboardID = leaderboardId;
        }

        public LeaderBoardData GetData()
        {
            // Deserializes JsonData on every call into a new LeaderBoardData, with the player's
            // 0-based position in Index.
            return Welrafen.Helpers.JSON.JsonHelper.Deserialize<LeaderBoardData>(JsonData);
        }
    }
}
