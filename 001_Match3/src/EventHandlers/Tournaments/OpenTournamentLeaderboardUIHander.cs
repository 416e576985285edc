/*
 * Opens the tournament leaderboard popup from an event: the popup is fetched or created,
 * initialized with a null model and 0, filled from the event's leaderboard data, win score and win
 * place, shown, and then an open-UI sound is requested through another UI event.
 */
using Welrafen.MCMU.Managers.OfferManager;
using Welrafen.MCMU.UI.Tournaments;
using Events.UIEvents;
using Events.UIEvents.Tournaments;

namespace EventHandlers.Tournaments
{
    public class OpenTournamentLeaderboardUIHander : EventHandler<OpenTournamentLeaderboardUIEvent>
    {
        public override void Handle(GameSession gameSession, OpenTournamentLeaderboardUIEvent e)
        {
            var ui = UiManager.GetOrCreateUi<TOLeaderboardPopup>(gameSession);
            TOModel toModel = null;
            ui.Initialize(toModel, 0);
            ui.BuildLeaderboard(e.Data, e.WinScore, e.WinPlace);
            ui.ShowWindow();
            
            UIEventManager.OnEvent(new PlaySound(AudioClipName.open_ui, 1f));
        }
    }
}
