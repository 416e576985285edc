/*
 * Shapes the leaderboard JSON that passes between the game and the tournament server.
 * TournamentData keeps the leaderboard as a raw string in JsonData, and GetData parses that string
 * into a LeaderBoardData that holds an index and an array of entries.
 */
using System;
using System.Linq;
using Welrafen.Helpers.JSON;
using Newtonsoft.Json;

namespace LoadableContent.Tournament
{
	[Serializable]
	public class LeaderBoardItemData
	{
		[JsonProperty("name")] public string Name;
		[JsonProperty("photoURL")] public string PhotoURL;
		[JsonProperty("place")] public int Place;
		[JsonProperty("score")] public int Score;
		/// <summary>
		/// Never read from or written to JSON and set only locally, which is why DeepCopy copies it
		/// by hand after the constructor.
		/// </summary>
		[JsonIgnore] public bool IsPlayer;
		
		public LeaderBoardItemData(string name, string avatarUri, int place, int score)
		{
			Name = name;
			PhotoURL = avatarUri;
			Place = place;
			Score = score;
		}

		public LeaderBoardItemData DeepCopy()
		{
			return new LeaderBoardItemData(Name, PhotoURL, Place, Score){ IsPlayer = IsPlayer};
		}
	}
	
	[Serializable]
	public class LeaderBoardData
	{
		[JsonProperty("leaderboard")] public LeaderBoardItemData[] Leaderboard;
		[JsonProperty("index")] public int Index;
		public LeaderBoardData(int index, LeaderBoardItemData[] leaderboard)
		{
			Leaderboard = leaderboard;
			Index = index;
		}
		public LeaderBoardData DeepCopy()
		{
			// Each entry is copied as well, so changes to the copy leave this leaderboard
			// unchanged.
			return new LeaderBoardData(Index, Leaderboard.Select(e => e.DeepCopy()).ToArray());
		}
	}

	/// <summary>
	/// Of the fields, only internalUserID and leaderboardID are set in code, through the
	/// two-argument constructor; the parameterless constructor leaves every field at its default.
	/// </summary>
	public class TournamentData
	{
		public readonly int internalUserID;
		public readonly int leaderboardID;
		[JsonProperty("data")]
		public string JsonData;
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
			internalUserID = internalUserId;
			leaderboardID = leaderboardId;
		}

		public LeaderBoardData GetData()
		{
			return JsonHelper.Deserialize<LeaderBoardData>(JsonData);
		}
	}
}
