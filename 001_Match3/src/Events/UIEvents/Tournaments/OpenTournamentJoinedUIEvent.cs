/*
 * Carries a tournament id, a seconds count, the tournament model and a cancel callback. The
 * handler forwards all of them to the joined-tournament window.
 */
using System;
using LoadableContent.TournamentsGD;

namespace Events.UIEvents.Tournaments
{
    public class OpenTournamentJoinedUIEvent : UIEventBase
    {
        public string TOId;
        public int Seconds { get; }
        public TOModel Model { get; }
        public Action OnCanceled { get; }

        public OpenTournamentJoinedUIEvent(string toId, int seconds, TOModel model, Action onCanceled)
        {
            TOId = toId;
            Seconds = seconds;
            Model = model;
            OnCanceled = onCanceled;
        }
    }
}
