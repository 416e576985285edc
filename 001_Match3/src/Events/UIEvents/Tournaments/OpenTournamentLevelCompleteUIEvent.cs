/*
 * Read-only payload for the tournament level-complete window: an amount, the tournament model, and
 * a container of UI events handed to the window with them.
 */
using LoadableContent.TournamentsGD;

namespace Events.UIEvents.Tournaments
{
    public class OpenTournamentLevelCompleteUIEvent : UIEventBase
    {
        public int Amount { get; }
        public TOModel Model { get; }
        public UIEventsContainer PostCompleteEvents { get; }

        public OpenTournamentLevelCompleteUIEvent(int amount, TOModel model, UIEventsContainer postCompleteEvents)
        {
            Amount = amount;
            Model = model;
            PostCompleteEvents = postCompleteEvents;
        }
    }
}
