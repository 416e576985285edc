/*
 * Talks to the leaderboard server for tournaments and turns match statistics into tournament
 * points. Every server call follows the same order: build a key/value map, make a request from it
 * with GameServer, point it at the configured leaderboards URI, attach success and error
 * callbacks, then send. InsertProgress and GetLeaderboard pass a received leaderboard to the UI as
 * a TOLeaderboardDownloaded event, while the other two calls only log the reply. The remaining
 * helpers read a TournamentModel to score statistics, find a model in a given flow state or choose
 * an icon id.
 */
using System;
using System.Collections.Generic;
using Welrafen.Helpers.JSON;
using Welrafen.Managers.Social;
using Events.UIEvents;
using Analytics.Events;
using Match3;
using UI.Common;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace LoadableContent.Tournament
{
	public static class TOHelper 
	{
		/// <summary>
		/// Registers the player's tournament score and profile. Name and avatar come from the
		/// social account when it is signed in and linked to the profile, else from a set nickname
		/// and avatar, else from the first six characters of the user id with no avatar.
		/// </summary>
		public static void InsertProgress(GameSession gameSession, TOStateData toState, Action onSuccess = null)
		{
			string IsOK(object l)
			{
				if (l == null)
				{
					return "NULL!!!";
				}

				return "OK";
			}
			
			// Breadcrumbs are added before each risky dereference, so if anything throws, the
			// catch prints them and the last entry shows how far the method got.
			List<string> debugStrings = new List<string>();
			try
			{
				debugStrings.Add("TOHelper.InsertProgress");
				var pp = gameSession.PlayerProgress;
				debugStrings.Add("to state: " + IsOK(toState));
				debugStrings.Add("pp: " + IsOK(pp));
				debugStrings.Add("pp.profile: " + IsOK(pp.Profile));
				debugStrings.Add("facebook: " + IsOK(FacebookManager.Instance));
				
				string name, avatarUri;
				if (FacebookManager.Instance.IsAuthenticated && pp.Profile.Facebook && FacebookManager.Instance.User != null)
				{
					debugStrings.Add("facebook user: " + IsOK(FacebookManager.Instance.User));
					name = FacebookManager.Instance.User.FirstName;
					avatarUri = FacebookManager.Instance.User.GetAvatarUri();
				}
				else if (!string.IsNullOrEmpty(pp.Profile.Nickname) && !string.IsNullOrEmpty(pp.Profile.AvatarID))
				{
					name = pp.Profile.Nickname;
					avatarUri = $"image://{pp.Profile.AvatarID}";
				}
				else
				{
					debugStrings.Add("pp.userID: " + IsOK(pp.UserID));
					name = $"{pp.UserID.Substring(0, 6)}";
					avatarUri = null;
				}
				
				//limit valid size of names for tournament
				if (name != null && name.Length > 50)
				{
					name = name.Substring(0, 50);
				}
				
				debugStrings.Add("pp.PaymentState: " + IsOK(pp.PaymentsState));
				// The average payment is rounded up to a whole number before being sent as text,
				// so 2.1 becomes 3.
				var avgSpent = Mathf.CeilToInt(pp.PaymentsState.GetAveragePaymentPeriod(1209600L));
				debugStrings.Add("session tracker: " + IsOK(gameSession.SessionTracker));
				debugStrings.Add("device manager: " + IsOK(gameSession.DeviceManager));
				var lastMonthVisitis = gameSession.SessionTracker.GetSessionsInPeriodWithMinDuration(1209600L, 120L);
				
				// photoURL is null here when the user-id fallback was used.
				var postData = new Dictionary<string, string>
				{
					{ "method", "insertScore" },
					{ "sn", DeviceManager.OS },
					{ "userID", pp.UserID },
					{ "name", name },
					{ "photoURL", avatarUri },
					{ "offerID", toState.Id },
					{ "avgSpent", avgSpent.ToString() },
					{ "lastMonthVisits", lastMonthVisitis.ToString() }, // each session min duration = 120 sec
					{ "regDate", pp.RegDate.ToString() },
					{ "league", pp.League.ToString() },
					{ "score", toState.Score.ToString() },
					{ "version", DeviceManager.Version }
				};

				var request = GameServer.CreateURLRequest(postData);
				debugStrings.Add("request: " + IsOK(request));
				debugStrings.Add("config: " + IsOK(GameServer.Config));
				debugStrings.Add("c.c: " + IsOK(GameServer.Config.Config));
				// The URI is set after the request is created, so every call here depends on
				// GameServer.Config.Config being loaded; the debug entries above record which of
				// them was null.
				request.SetUri(GameServer.Config.Config.leaderboards);
				request.SetSuccesCallback(
					response =>
					{
						Debug.Log($"InsertScore response:\n{response}");

						// An empty reply ends the callback without raising the UI event or calling
						// onSuccess.
						if (string.IsNullOrEmpty(response.ToString()))
						{
							return;
						}

						// Here the whole reply is parsed as a TournamentData, so the leaderboard
						// arrives in its data field; GetLeaderboard instead stores the raw reply
						// as that field.
						var tournamentData = JsonHelper.Deserialize<TournamentData>(response.ToString());

						UIEventManager.OnEvent(new TOLeaderboardDownloaded(toState.Id, tournamentData));
						// The analytics event carries the current level index plus one, so index 0
						// is reported as 1.
						var tournamentState = gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1;
						var analyticsEvent = new TOEvent("TOEvent.LEADERBOARD_GOT", tournamentState, tournamentData);
						gameSession.BGSEventDispatcher.DispatchEvent(analyticsEvent);
						
						onSuccess.InvokeSafe();
					});
				request.SetErrorCallback(error => { Debug.LogError(error.Error); });
				request.SendGet("InsertScoreLeaderBoard");
				debugStrings.Add("fin");
			}
			catch (Exception)
			{
				// Only the failure path logs the trail, and throw; passes the original exception
				// on unchanged.
				Debug.Log(string.Join("\n", debugStrings));
				throw;
			}
		}

		/// <summary>
		/// Sends a changed display name and photo for a server-side user id, cutting names to 50
		/// characters as InsertProgress does; the reply is only logged.
		/// </summary>
		public static void UpdateNameAndPhoto(GameSession gameSession, int internalUserID, string name, string photoURL)
		{
			//limit valid size of names for tournament
			if (name != null && name.Length > 50)
			{
				name = name.Substring(0, 50);
			}
			
			var postData = new Dictionary<string, string>
			{
				{ "method", "updateNameAndPhoto" },
				{ "internalUserID", internalUserID.ToString() },
				{ "name", name },
				{ "photoURL", photoURL },
				{ "version", DeviceManager.Version }
			};
				
			var request = GameServer.CreateURLRequest(postData);

			request.SetUri(GameServer.Config.Config.leaderboards);
			
			request.SetSuccesCallback(response => { Debug.Log($"UpdateNameAndPhoto response:\n{response}"); });
			request.SetErrorCallback(error => { Debug.LogError(error.Error); });
			request.SendGet("UpdateNameAndPhoto");
		}

		/// <summary>
		/// Fetches one leaderboard and wraps the raw reply text as the JsonData of a new
		/// TournamentData that carries the given ids; parsing waits for TournamentData.GetData.
		/// </summary>
		public static void GetLeaderboard(string toId, int internalUserId, int leaderboardId, Action onSuccess = null)
		{
			var postData = new Dictionary<string, string>
			{
				{ "method", "getLeaderboard" },
				{ "internalUserID", internalUserId.ToString() },
				{ "leaderboardID", leaderboardId.ToString() }
			};
			var request = GameServer.CreateURLRequest(postData);
			request.SetUri(GameServer.Config.Config.leaderboards);
			request.SetSuccesCallback(response =>
			{
				Debug.Log("GetLeaderBoard: " + response);

				if (string.IsNullOrEmpty(response.ToString()))
				{
					return;
				}

				var tournamentData = new TournamentData(internalUserId, leaderboardId) { JsonData = response.ToString() };

				UIEventManager.OnEvent(new TOLeaderboardDownloaded(toId, tournamentData));
				
				onSuccess.InvokeSafe();
			});
			
			request.SetErrorCallback(error => { Debug.LogError("Error GetLeaderboard: " + error.Error); });
			request.SendGet("GerLeaderBoard");
		}

		/// <summary>
		/// Pushes a new score for a known user and leaderboard; unlike InsertProgress it sends no
		/// profile data, and success is only logged.
		/// </summary>
		public static void UpdateMyScoreOnServer(GameSession gameSession, int internalUserID, int leaderboardID, int myScore)
		{
			var postData = new Dictionary<string, string>
			{
				{ "method", "updateScore" },
				{ "internalUserID", internalUserID.ToString() },
				{ "leaderboardID", leaderboardID.ToString() },
				{ "score", myScore.ToString() },
				{ "version", DeviceManager.Version }
			};
			var request = GameServer.CreateURLRequest(postData);
			request.SetUri(GameServer.Config.Config.leaderboards);
			request.SetSuccesCallback(response => { Debug.Log("UpdateScore response: " + response); });
			request.SetErrorCallback(error => { Debug.LogError("Error UpdateScore: " + error.Error); });
			request.SendGet("UpdateScore");
		}

		/// <summary>
		/// Gives the points a match adds: in Color mode the count of destroyed chips of the model's
		/// color, in Bonus mode the weighted bonus sum below. Any other mode throws.
		/// </summary>
		public static int GetTOScoreDelta(this TournamentModel model, Match3GameStatistics statistics)
		{
			switch (model.TournamentMode)
			{
				case TournamentType.Color:
					return statistics.GameElementStatistics.GetColorDestroyedCount(model.Color);
				case TournamentType.Bonus:
					// Example: 2 BLAST created with multiplier 3, no CROSS and 1 BOMB with
					// multiplier 5 give 2*3 + 0 + 1*5 = 11.
					return 
						GetTOScoreDelta(model, statistics, BonusType.BLAST)
						+ GetTOScoreDelta(model, statistics, BonusType.CROSS)
						+ GetTOScoreDelta(model, statistics, BonusType.BOMB);
				default:
					throw new ArgumentOutOfRangeException($"GetTOScoreDelta: Uknown Tournament Category: {model.TournamentMode}");
			}
		}

		private static int GetTOScoreDelta(TournamentModel model, Match3GameStatistics statistics, BonusType bonusType)
		{
			return statistics.GameElementStatistics.GetBonusCreatedCount(bonusType) *
			       GetScoreMultiplierByBonusType(model, bonusType);
		}

		public static int GetScoreMultiplierByBonusType(TournamentModel model, BonusType bonusType)
		{
			return model.GetScoreMultiplier(bonusType);
		}
		
		/// <summary>
		/// Returns the TournamentModel that the content manager finds in the initial reward flow
		/// state, not a flag; IsNeedShowResultReward does the same for the results flow.
		/// </summary>
		public static TournamentModel IsNeedShowInitialReward(GameSession session)
		{
			return session.ContentManager.GetModel<TournamentModel>(model => model.IsInitialRewardFlowState());
		}
		
		public static TournamentModel IsNeedShowResultReward(GameSession session)
		{
			return session.ContentManager.GetModel<TournamentModel>(model => model.IsResultsFlowState());
		}
		
		/// <summary>
		/// A null model or a bonus-mode model gets the generic tournament icon, outlined unless
		/// withOutline is false. A color-mode model gets an id built from its color.
		/// </summary>
		public static string GetUIIconId(TournamentModel model, bool withOutline = true)
		{
			if (model == null || model.IsBonusType)
			{
				if (!withOutline)
				{
					return "tour_icon";
				}
				
				return "tour_icon_outline";
			}

			return $"T_icon_{model.Color}";
		}
	}
}
