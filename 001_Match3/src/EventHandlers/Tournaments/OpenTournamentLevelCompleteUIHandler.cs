/*
 * Shows the tournament level-complete window, passing it the event's amount, the tournament model
 * and the container of UI events for after completion.
 */
using Events.UIEvents.Tournaments;
using UI.Tournaments.LevelCompleteUI;

namespace EventHandlers.Tournaments
{
    public class OpenTournamentLevelCompleteUIHandler : EventHandler<OpenTournamentLevelCompleteUIEvent>
    {
        public override void Handle(GameSession gameSession, OpenTournamentLevelCompleteUIEvent e)
        {
            UiManager.GetOrCreateUi<TournamentLevelCompleteUI>(gameSession).Initialize(e.Amount, e.Model,
                    e.PostCompleteEvents)
                .ShowWindow();
        }
    }
}
