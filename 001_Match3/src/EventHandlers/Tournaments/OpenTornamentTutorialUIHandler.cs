/*
 * Handles the tournament-joined event by building a joined-window model from the event's id,
 * seconds and tournament model. It shows that window with the event's cancel callback.
 */
using Events.UIEvents.Tournaments;
using UI.Tournaments.TutorialUI;

namespace EventHandlers.Tournaments
{
    public class OpenTornamentTutorialUIHandler : EventHandler<OpenTournamentJoinedUIEvent>
    {
        public override void Handle(GameSession gameSession, OpenTournamentJoinedUIEvent e)
        {
            UiManager.GetOrCreateUi<TournamentJoinedUI>(gameSession).Initialize(
                    new TournamentJoinedUIModel(e.TOId, e.Seconds, e.Model), e.OnCanceled)
                .ShowWindow();
        }
    }
}
