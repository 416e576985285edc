/*
 * Sends analytics events for offers. Each subclass wraps an action name in an OfferEvent tagged
 * with a fixed category string and dispatches it through the session's event dispatcher.
 * LCModel.TrackAction reaches them through its Sender field. The subclasses differ in the
 * category, the level number they report and whether the content id is attached. Where the
 * two-argument Send is overridden, customParam replaces the id.
 */
using Analytics.Events;
using Analytics.Models;
using LoadableContent.Expeditions;

namespace LoadableContent.Core
{
    public abstract class OfferEventSender
    {
        protected GameSession GameSession { get; }

        protected OfferEventSender(GameSession session)
        {
            GameSession = session;
        }
        
        /// <summary>
        /// Called once per tracked action, such as OFFER_INITED, SUCCESS, TIMEOUT or SKIPPED from
        /// LCModel.
        /// </summary>
        public abstract void Send(string action);

        /// <summary>
        /// The base version sends nothing, so only senders that override it emit anything for a
        /// custom parameter.
        /// </summary>
        public virtual void Send(string action, string customParam)
        {
        }
    }

    class ToEventSender : OfferEventSender
    {
        public ToEventSender(GameSession session) : base(session)
        {
        }

        public override void Send(string action)
        {
            // Tournament events carry no content id. The level sent is currentLevelIndex + 1, so
            // index 4 sends 5.
            OfferAnalyticsModel model = new OfferAnalyticsModel("TOURNAMENT");
            OfferEvent ev = new OfferEvent(model,
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1);

            GameSession.BGSEventDispatcher.DispatchEvent(ev);
        }
    }

    class StoryEventSender : OfferEventSender
    {
        private readonly LCData _data;
        /// <summary>
        /// This sender expects story data, which supplies the reported level.
        /// </summary>
        private StoryStateData Data => _data as StoryStateData;
        
        public StoryEventSender(GameSession session, LCData data) : base(session)
        {
            _data = data;
        }

        public override void Send(string action)
        {
            OfferAnalyticsModel model = new OfferAnalyticsModel("STORY");
            // The level sent is levelsComplete + 1, so with 3 levels complete it sends 4.
            OfferEvent ev = new OfferEvent(model,
                action,
                Data.levelsComplete + 1,
                _data.Id);

            GameSession.BGSEventDispatcher.DispatchEvent(ev);
        }

        public override void Send(string action, string customParam)
        {
            OfferAnalyticsModel model = new OfferAnalyticsModel("STORY");
            // This is the same event, with customParam in place of the data id.
            OfferEvent ev = new OfferEvent(model,
                action,
                Data.levelsComplete + 1,
                customParam);

            GameSession.BGSEventDispatcher.DispatchEvent(ev);
        }
    }

    class MPEventSender : OfferEventSender
    {
        private readonly LCData _data;
        
        public MPEventSender(GameSession session, LCData data) : base(session)
        {
            _data = data;
        }

        public override void Send(string action)
        {
            // The level comes from main match-3 progress, not from this content's data.
            OfferAnalyticsModel model = new OfferAnalyticsModel("MAGIC_POUCH");
            OfferEvent ev = new OfferEvent(model,
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                _data.Id);

            GameSession.BGSEventDispatcher.DispatchEvent(ev);
        }
    }

    class CryptexEventSender : OfferEventSender
    {
        private readonly LCData _data;
        
        public CryptexEventSender(GameSession session, LCData data) : base(session)
        {
            _data = data;
        }
        
        public override void Send(string action)
        {
            OfferAnalyticsModel model = new OfferAnalyticsModel("CRYPTEX");
            OfferEvent ev = new OfferEvent(model,
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                _data.Id);

            GameSession.BGSEventDispatcher.DispatchEvent(ev);
        }
    }

    class PuzzleEventSender : OfferEventSender
    {
        private readonly LCData _data;
        
        public PuzzleEventSender(GameSession session, LCData data) : base(session)
        {
            _data = data;
        }

        public override void Send(string action)
        {
            OfferAnalyticsModel model = new OfferAnalyticsModel("PUZZLE");
            OfferEvent ev = new OfferEvent(model,
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                _data.Id);

            GameSession.BGSEventDispatcher.DispatchEvent(ev);
        }

        public override void Send(string action, string customParam)
        {
            OfferAnalyticsModel model = new OfferAnalyticsModel("PUZZLE");
            // The level is the same as in the one-argument Send; customParam stands in for the
            // data id.
            OfferEvent ev = new OfferEvent(model,
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                customParam);

            GameSession.BGSEventDispatcher.DispatchEvent(ev);
        }
    }

    class ROEventSender : OfferEventSender
    {
        private readonly LCData _data;
        
        public ROEventSender(GameSession session, LCData data) : base(session)
        {
            _data = data;
        }

        public override void Send(string action)
        {
            OfferAnalyticsModel model = new OfferAnalyticsModel("REGULAR_OFFER");
            OfferEvent ev = new OfferEvent(model,
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                _data.Id);

            GameSession.BGSEventDispatcher.DispatchEvent(ev);
        }
    }

    class ExpeditionEventSender : OfferEventSender
    {
        private readonly ExpeditionData _data;

        public ExpeditionEventSender(GameSession session, ExpeditionData data) : base(session)
        {
            _data = data;
        }

        public override void Send(string action)
        {
            OfferAnalyticsModel model = new OfferAnalyticsModel("EXPEDITION_EVENT");
            // Unlike the other senders, this one sends LevelsComplete without adding one.
            OfferEvent ev = new OfferEvent(model, action, _data.LevelsComplete, _data.Id);
            GameSession.BGSEventDispatcher.DispatchEvent(ev);
        }
    }
}
