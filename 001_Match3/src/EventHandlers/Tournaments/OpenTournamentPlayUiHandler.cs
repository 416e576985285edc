/*
 * Handles the not-joined tournament event by wrapping its seconds and tournament model in a window
 * model and showing the not-joined tournament window.
 */
using Events.UIEvents.Tournaments;
using UI.Tournaments.MainUI;

namespace EventHandlers.Tournaments
{
    public class OpenTournamentPlayUiHandler : EventHandler<OpenTournamentNotJoinedUIEvent>
    {
        public override void Handle(GameSession gameSession, OpenTournamentNotJoinedUIEvent e)
        {
            UiManager.GetOrCreateUi<TournamentNotJoinedUI>(gameSession)
                .Initialize(new TournamentNotJoinedUIModel(e.Seconds, e.Model))
                .ShowWindow();
        }
    }
}
