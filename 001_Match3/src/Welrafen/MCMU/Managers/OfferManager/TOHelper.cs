/*
 * Static helpers for tournament offers. Four methods send GET requests to the leaderboards URI in
 * the game server config: insert score, update name and photo, fetch leaderboard and update score.
 * Each request is built from a parameter dictionary. Both the insert and fetch callbacks publish a
 * TOLeaderboardDownloaded UI event carrying the offer id, and errors are only logged. The
 * remaining methods compute a player's score gain from match statistics, look up tournament models
 * in a given flow state, and pick a UI icon id.
 */
using System;
using System.Collections.Generic;
using Analytics.Events;
using Welrafen.Helpers.JSON;
using Welrafen.Managers.Social;
using Events.UIEvents;
using GameEvents.TournamentsGD;
using LoadableContent.TournamentsGD;
using TournamentData = LoadableContent.Tournament.TournamentData;
using Match3;
using Newtonsoft.Json;
using UnityEngine;
using Utils;

namespace Welrafen.MCMU.Managers.OfferManager
{
    public static class TOHelper
    {
        /// <summary>
        /// The display name and photo are chosen by priority. Facebook data is used when the player
        /// is authenticated and the profile is marked as Facebook. Otherwise the nickname and
        /// avatar are used when both are non-empty. Failing that, the first six characters of
        /// UserID serve as the name, with no photo.
        /// </summary>
        public static void InsertProgress(GameSession gameSession, TOStateData toState, Action onSuccess = null)
        {
            var playerProgress = gameSession.PlayerProgress;
            string firstName, photoUrl;
            if (FacebookManager.Instance.IsAuthenticated && playerProgress.Profile.Facebook)
            {
                firstName = FacebookManager.Instance.User.FirstName;
                photoUrl = FacebookManager.Instance.User.GetAvatarUri();
            }
            else if (!string.IsNullOrEmpty(playerProgress.Profile.Nickname) && !string.IsNullOrEmpty(playerProgress.Profile.AvatarID))
            {
                firstName = playerProgress.Profile.Nickname;
                photoUrl = "image://" + playerProgress.Profile.AvatarID;
            }
            else
            {
                // Substring(0, 6) needs a UserID of at least six characters.
                firstName = playerProgress.UserID.Substring(0, 6);
                photoUrl = null;
            }

            // 14 * 24 * 60 * 60 is 1,209,600 seconds. The same window feeds both activity numbers.
            // The average is rounded up by CeilToInt, so 2.1 becomes 3.
            var averagePaymentPeriod = playerProgress.PaymentsState.GetAveragePaymentPeriod(14 * 24 * 60 * 60);
            int avgSpent = Mathf.CeilToInt(averagePaymentPeriod);
            // The second argument, 120, is a minimum duration passed along with the window.
            int lastMonthVisits = gameSession.SessionTracker.GetSessionsInPeriodWithMinDuration(14 * 24 * 60 * 60, 120);

            var paramsRequest = new Dictionary<string, string>
            {
                {"method", "insertScore"},
                {"sn", Constants.GetSNAndroidOrIOSType()},
                {"userID", playerProgress.UserID},
                {"name", firstName},
                {"photoURL", photoUrl},
                {"offerID", toState.Id},
                {"avgSpent", avgSpent.ToString()},
                {"lastMonthVisits", lastMonthVisits.ToString()},
                {"regDate", playerProgress.RegDate.ToString()},
                {"league", playerProgress.League.ToString()},
                {"score", toState.Score.ToString()},
                {"version", DeviceManager.Version}
            };

            var request = GameServer.CreateURLRequest(paramsRequest);
            request.SetUri(GameServer.Config.Config.leaderboards);
            request.SetSuccesCallback(response =>
            {
                Debug.Log("InsertScore response:\n" + response);
                // An empty response returns early. Then no UI event, no analytics event and no
                // onSuccess call happen.
                if (string.IsNullOrEmpty(response.ToString())) return;
                // The response is deserialized into TournamentData here, whereas GetLeaderboard
                // keeps the raw JSON.
                TournamentData td = JsonHelper.Deserialize<TournamentData>(response.ToString());
                UIEventManager.OnEvent(new TOLeaderboardDownloaded(toState.Id, td));
                // The level is reported one-based, as currentLevelIndex + 1.
                var tInitialShowSuccessEvent = new TOEvent("TOEvent.LEADERBOARD_GOT", gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1, td);
                gameSession.BGSEventDispatcher.DispatchEvent(tInitialShowSuccessEvent);
                onSuccess.InvokeSafe();
            });
            // On failure only the error is logged, and onSuccess is not called.
            request.SetErrorCallback(error => { Debug.LogError(error.Error); });
            request.SendGet("InsertScoreLeaderBoard");
        }

        /// <summary>
        /// Fire-and-forget: the server's reply is only logged, and nothing waits on it.
        /// </summary>
        public static void UpdateNameAndPhoto(GameSession gameSession, int internalUserID, string name, string photoURL)
        {
            var paramsRequest = new Dictionary<string, string>
            {
                {"method", "updateNameAndPhoto"},
                {"internalUserID", internalUserID.ToString()},
                {"name", name},
                {"photoURL", photoURL},
                {"version", DeviceManager.Version}
            };

            var request = GameServer.CreateURLRequest(paramsRequest);
            request.SetUri(GameServer.Config.Config.leaderboards);
            request.SetSuccesCallback(response => { Debug.Log("UpdateNameAndPhoto response:\n" + response); });
            request.SetErrorCallback(error => { Debug.LogError(error.Error); });
            request.SendGet("UpdateNameAndPhoto");
        }

        /// <summary>
        /// toId is used only to tag the UI event. The request itself identifies the board by
        /// internalUserId and leaderboardId, and unlike the other requests it sends no version.
        /// </summary>
        public static void GetLeaderboard(string toId, int internalUserId, int leaderboardId, Action onSuccess = null)
        {
            var paramsRequest = new Dictionary<string, string>
            {
                {"method", "getLeaderboard"},
                {"internalUserID", internalUserId.ToString()},
                {"leaderboardID", leaderboardId.ToString()},
            };

            var request = GameServer.CreateURLRequest(paramsRequest);
            request.SetUri(GameServer.Config.Config.leaderboards);
            request.SetSuccesCallback(response =>
            {
                Debug.Log("GetLeaderBoard: " + response);
                if (string.IsNullOrEmpty(response.ToString())) return;
                // Rather than deserializing the response, this stores the raw text in JsonData on
                // a TournamentData built from the two ids.
                var data = new TournamentData(internalUserId, leaderboardId) {JsonData = response.ToString()};
                UIEventManager.OnEvent(new TOLeaderboardDownloaded(toId, data));
                onSuccess.InvokeSafe();
            });
            request.SetErrorCallback(error => { Debug.LogError("Error GetLeaderboard: " + error.Error); });
            request.SendGet("GerLeaderBoard");
        }

        /// <summary>
        /// Like UpdateNameAndPhoto, the response is only logged.
        /// </summary>
        public static void UpdateMyScoreOnServer(GameSession gameSession, int internalUserID, int leaderboardID, int myScore)
        {
            var paramsRequest = new Dictionary<string, string>
            {
                {"method", "updateScore"},
                {"internalUserID", internalUserID.ToString()},
                {"leaderboardID", leaderboardID.ToString()},
                {"score", myScore.ToString()},
                {"version", DeviceManager.Version}
            };

            var request = GameServer.CreateURLRequest(paramsRequest);
            request.SetUri(GameServer.Config.Config.leaderboards);
            request.SetSuccesCallback(response => { Debug.Log("UpdateScore response: " + response); });
            request.SetErrorCallback(error => { Debug.LogError("Error UpdateScore: " + error.Error); });
            request.SendGet("UpdateScore");
        }

        /// <summary>
        /// For Bonuses, each created bonus counts times its per-type multiplier. With multipliers
        /// BOMB 2, CROSS 3 and BLAST 4, and 3 bombs, 2 crosses and 1 blast created, ANY gives 6 + 6
        /// + 4 = 16, while BOMB alone gives 6.
        /// </summary>
        public static int GetTOScoreDelta(TOModel model, Match3GameStatistics statistics)
        {
            if (model.TournamentType == TournamentTypes.Bonuses)
            {
                var bonusType = model.Bonus;
                switch (bonusType)
                {
                    case TOBonusType.BLAST:
                        return GetTOScoreDelta(model, statistics, BonusType.BLAST);
                    case TOBonusType.CROSS:
                        return GetTOScoreDelta(model, statistics, BonusType.CROSS);
                    case TOBonusType.BOMB:
                        return GetTOScoreDelta(model, statistics, BonusType.BOMB);
                    case TOBonusType.ANY:
                        return GetTOScoreDelta(model, statistics, BonusType.BLAST) + GetTOScoreDelta(model, statistics, BonusType.CROSS) + GetTOScoreDelta(model, statistics, BonusType.BOMB);
                    default:
                        throw new ArgumentOutOfRangeException($"GetTOScoreDelta: Uknown bonusType: {bonusType}");
                }
            }

            // A Color tournament counts destroyed chips of the model's color, with no multiplier.
            if (model.TournamentType == TournamentTypes.Color)
            {
                var color = model.Color;
                return statistics.GameElementStatistics.GetColorDestroyedCount(color);
            }

            // Any other tournament type throws, as do unknown bonus types above.
            throw new ArgumentOutOfRangeException($"GetTOScoreDelta: Uknown TournamentType: {model.TournamentType}");
        }

        private static int GetTOScoreDelta(TOModel model, Match3GameStatistics statistics, BonusType bonusType)
        {
            return statistics.GameElementStatistics.GetBonusCreatedCount(bonusType) * GetScoreMultiplierByBonusType(model, bonusType);
        }

        /// <summary>
        /// Falls back to a multiplier of 1 when the model has no score entry for this bonus type.
        /// </summary>
        public static int GetScoreMultiplierByBonusType(TOModel model, BonusType bonusType)
        {
            var toScoreByBonusType = model.GetScore(bonusType);
            int modifier = 1;
            if (toScoreByBonusType != null)
            {
                modifier = toScoreByBonusType.score;
            }

            return modifier;
        }

        /// <summary>
        /// Despite its question-like name, this returns the TOModel that ContentManager.GetModel
        /// selects for the initial-reward predicate, not a bool.
        /// </summary>
        public static TOModel IsNeedShowInitialReward(GameSession session)
        {
            return session.ContentManager.GetModel<TOModel>(model => model.IsInitialRewardFlowState());
        }

        /// <summary>
        /// Same lookup as IsNeedShowInitialReward, but with the results-flow predicate.
        /// </summary>
        public static TOModel IsNeedShowResultReward(GameSession session)
        {
            return session.ContentManager.GetModel<TOModel>(model => model.IsResultsFlowState());
        }

        /// <summary>
        /// A null model or a Bonuses tournament gets the generic icon, outlined or plain. Any other
        /// type gets "T_icon_" followed by the model's Color, for example "T_icon_BLUE".
        /// </summary>
        public static string GetUIIconId(TOModel model, bool withOutline = true)
        {
            return model == null || model.TournamentType == TournamentTypes.Bonuses
                ? withOutline ? "tour_icon_outline" : "tour_icon"
                : $"T_icon_{model.Color}";
        }
    }
}
