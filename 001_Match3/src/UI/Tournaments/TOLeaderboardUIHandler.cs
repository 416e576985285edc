/*
 * Handles a request to show the tournament leaderboard. If the player's profile is empty, it first
 * opens the profile window, prefilled with the player's own leaderboard name. In that case the
 * leaderboard opens from the profile window's callback; otherwise it opens at once.
 */
using Welrafen.MCMU.UI.Tournaments;
using Events.UIEvents;
using UI.Profile;
using UnityEngine;
using System;

namespace UI.Tournaments
{
    public class TOLeaderboardUIEvent : UIEventBase
    {
        public readonly LoadableContent.TournamentsGD.TOModel Model;
        public readonly LoadableContent.TournamentsGD.LeaderBoardData Data;

        public TOLeaderboardUIEvent(LoadableContent.TournamentsGD.TOModel model, LoadableContent.TournamentsGD.LeaderBoardData data)
        {
            Model = model;
            Data = data;
        }
    }

    public class TOLeaderboardUIHandler : EventHandlers.EventHandler<TOLeaderboardUIEvent>
    {
        public override void Handle(GameSession game, TOLeaderboardUIEvent e)
        {
            if (game.PlayerProgress.Profile.IsEmpty)
            {
                UiManager.GetOrCreateUi<ProfileUI>(game)
                    .Initialize(
                        e.Model.GetMyLeaderBoardItemData(e.Data).Name,
                        null,
                        () => ShowLeaderboard(game, e.Model, e.Data))
                    .ShowWindow();

                // Returning here keeps the leaderboard from opening twice, since the profile
                // window's callback opens it.
                return;
            }

            ShowLeaderboard(game, e.Model, e.Data);
        }

        private static void ShowLeaderboard(
            GameSession session,
            LoadableContent.TournamentsGD.TOModel model,
            LoadableContent.TournamentsGD.LeaderBoardData data)
        {
            var ui = UiManager.GetOrCreateUi<TOLeaderboardPopup>(session);
            // This runs before BuildLeaderboard, which reads the model's Score and Place.
            model.UpdateProfile(data);
            ui.Initialize(model, 0);
            ui.BuildLeaderboard(data, model.Score, model.Place);
            ui.ShowWindow();
            UIEventManager.OnEvent(new PlaySound(AudioClipName.open_ui));
        }
    }
}
