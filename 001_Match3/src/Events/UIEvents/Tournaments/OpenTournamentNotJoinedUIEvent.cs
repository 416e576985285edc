/*
 * Read-only payload of a seconds count and a tournament model for the not-joined tournament
 * window.
 */
using LoadableContent.TournamentsGD;

namespace Events.UIEvents.Tournaments
{
    public class OpenTournamentNotJoinedUIEvent : UIEventBase
    {
        public int Seconds { get; }
        public TOModel Model { get; }

        public OpenTournamentNotJoinedUIEvent(int seconds, TOModel model)
        {
            Model = model;
            Seconds = seconds;
        }
    }
}
