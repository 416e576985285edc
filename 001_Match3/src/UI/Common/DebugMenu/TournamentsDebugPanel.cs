/*
 * Debug actions for the tournament content model: showing its info and score popups, setting or
 * nudging the player's score, and sending a made-up leaderboard entry to the server. The score
 * nudges follow a fixed order: change the score, recalculate places, send the player's score to
 * the server, then save progress.
 */
using System;
using GameServer;
using GameServer.Config;
using UnityEngine;
using LoadableContent.Tournament;
using System.Collections.Generic;
using Utils;

namespace UI.Common.DebugMenu
{
    public class TournamentsDebugPanel : DebugMenuPanel
    {
        private TournamentModel GetActive()
        {
            return GameSession.ContentManager.GetModel<TournamentModel>();
        }

        [UIAction]
        public void ShowPlayUI()
        {
            var model = GetActive();
            if (model != null)
            {
                HideWindow();
                model.ShowInfoPopup();
            }
        }

        [UIAction]
        public void ShowLevelCompleteUI()
        {
            var model = GetActive();
            if (model != null)
            {
                HideWindow();
                // Shows the score popup with a fixed score of 42.
                model.ShowScorePopup(42);
            }
        }

        [UIAction]
        public void CompleteQuest()
        {
            var model = GetActive();
            // Sets the score to the model's InitialScore.
            model.SetScore(model.InitialScore);
            HideWindow();
        }
        
        [UIAction]
        public void AddPoint()
        {
            var model = GetActive();

            model.AddScore(1);
            // Places are recomputed from the changed score before it is sent to the server and
            // saved.
            model.RecalculatePlaces();
            model.UpdateMyScoreOnServer();
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        [UIAction]
        public void RemovePoint()
        {
            var model = GetActive();

            model.AddScore(-1);
            model.RecalculatePlaces();
            model.UpdateMyScoreOnServer();
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        [UIAction]
        public void AddFakePlayer()
        {
            var model = GetActive();
            if (model != null)
            {
                InsertFakeProgress(model.Data as TOStateData);
            }
            else
            {
                Debug.Log("model == null");
            }
        }

        /// <summary>
        /// Builds a GET request to Config.leaderboards with method "insertScore". The user id is a
        /// fresh GUID, and its first six characters become the name. The platform comes from
        /// DeviceManager.OS, the registration date is the current Unix seconds, and league and
        /// spending fields are "0". The score is copied from the given tournament state.
        /// </summary>
        public static void InsertFakeProgress(TOStateData toState)
        {
            string userID = System.Guid.NewGuid().ToString();
            string name = userID.Substring(0, 6);

            Dictionary<string, string> body = new Dictionary<string, string>();
            body.Add("method", "insertScore");
            body.Add("sn", DeviceManager.OS);
            body.Add("userID", userID);
            body.Add("name", name);
            body.Add("photoURL", "");
            // offerID is added only when a state is given.
            if(toState != null) body.Add("offerID", toState.Id);
            body.Add("avgSpent", "0");
            body.Add("lastMonthVisits", "0");

            var t = TimeMachine.NowUnixSeconds(true);
            body.Add("regDate", t.ToString());
            body.Add("league", "0");
            body.Add("score", toState.Score.ToString());

            URLRequest req = GameServer.GameServer.CreateURLRequest(body, false);
            req.SetUri(Config.leaderboards);
            // Success and error responses are only logged.
            req.SetSuccesCallback(responce =>
            {
                Debug.Log("InsertScore responce:\n" + responce.ToString());
            });
            req.SetErrorCallback(error =>
            {
                Debug.LogError(error.Error);
            });

            req.SendGet("InsertScoreLeaderBoard", false);
        }
    }    
}
