/*
 * Opens the tournament warning window, building its model from the event's amount and tournament
 * config and passing along the continue and close event containers.
 */
using Events.UIEvents;
using Events.UIEvents.Tournaments;
using UI.Tournaments.WarningUI;

namespace EventHandlers.Tournaments
{
    public class OpenTournamentWarningUIHandler : EventHandler<OpenTournamentWarningUIEvent>
    {
        public override void Handle(GameSession gameSession, OpenTournamentWarningUIEvent e)
        {
            var ui = UiManager.GetOrCreateUi<TournamentWarningUI>(gameSession);
            ui.Initialize(new TournamentWarningUIModel(e.Amount, e.TOConfig), e.OnContinue, e.OnClose).ShowWindow();
        }
    }
}
