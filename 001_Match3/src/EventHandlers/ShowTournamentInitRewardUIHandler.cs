/*
 * Asks the tournament that TOManager reports as active to show its init reward UI, passing null.
 */
using Events.UIEvents;
using UnityEngine;

namespace EventHandlers
{
    public class ShowTournamentInitRewardUIHandler : EventHandler<ShowTournamentInitRewardUIEvent>
    {
        public override void Handle(GameSession gameSession, ShowTournamentInitRewardUIEvent e)
        {
            gameSession.TOManager.GetActive().ShowInitRewardUI(null);
        }
    }
}
