/*
 * Carries what OpenTournamentWarningUIHandler needs: an amount and a tournament config, which
 * become the window's model, and two UIEventsContainer values the window receives for its continue
 * and close actions; all are read-only after construction.
 */
using Events.UIEvents;
using Offers;

namespace Events.UIEvents.Tournaments
{
    public class OpenTournamentWarningUIEvent : UIEventBase
    {
        public OpenTournamentWarningUIEvent(int amount, TournamentConfig TOConfig, UIEventsContainer onContinue, UIEventsContainer onClose)
        {
            Amount = amount;
            this.TOConfig = TOConfig;
            OnContinue = onContinue;
            OnClose = onClose;
        }

        public int Amount { get; }

        public TournamentConfig TOConfig { get; }
        public UIEventsContainer OnContinue { get; }
        public UIEventsContainer OnClose { get; }
    }
}
