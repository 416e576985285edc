/*
 * Builds offer analytics events and dispatches them through the session's BGSEventDispatcher.
 * OfferEventSender holds the GameSession, and each subclass fixes one analytics label for one
 * offer kind. Every Send creates an OfferEvent from that label, the action, a one-based level
 * number and an id string, then dispatches it. The two-argument Send does nothing in the base
 * class. Only the story and puzzle senders override it, and they put customParam in the id slot.
 */
using Welrafen.Bugaga;
using UnityEngine;

namespace Welrafen.MCMU.Managers.OfferManager
{
    public abstract class OfferEventSender
    {
        protected GameSession GameSession { get; }

        protected OfferEventSender(GameSession session)
        {
            GameSession = session;
        }

        /// <summary>
        /// Every concrete sender must implement this overload. It is the one that reports the
        /// sender's own id.
        /// </summary>
        public abstract void Send(string action);

        /// <summary>
        /// The default is a no-op. On the tournament, magic pouch, cryptex and regular-offer
        /// senders, calls with customParam dispatch nothing.
        /// </summary>
        public virtual void Send(string action, string customParam)
        {
            
        }
    }
    
    /// <summary>
    /// Has no LCData, so it sends an empty id string.
    /// </summary>
    internal class ToEventSender : OfferEventSender
    {
        public ToEventSender(GameSession session) : base(session) { }
        
        public override void Send(string action)
        {
            var offerEvent = new OfferEvent(
                new OfferAnalyticsModel("TOURNAMENT"),
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                "");

            GameSession.BGSEventDispatcher.DispatchEvent(offerEvent);
        }
    }

    internal class StoryEventSender : OfferEventSender
    {
        private readonly LCData _data;
        /// <summary>
        /// An 'as' cast, so the LCData passed to the constructor must be a StoryStateData for Send
        /// to read levelsComplete.
        /// </summary>
        private StoryStateData Data => _data as StoryStateData;

        public StoryEventSender(GameSession session, LCData data) : base(session)
        {
            _data = data;
        }

        /// <summary>
        /// Unlike the other senders, this one counts progress from the story's own levelsComplete:
        /// 7 completed levels report level 8.
        /// </summary>
        public override void Send(string action)
        {
            var offerEvent = new OfferEvent(
                new OfferAnalyticsModel("STORY"),
                action,
                Data.levelsComplete + 1,
                _data.Id);

            GameSession.BGSEventDispatcher.DispatchEvent(offerEvent);
        }

        /// <summary>
        /// Same event as Send(action), but customParam replaces the story id.
        /// </summary>
        public override void Send(string action, string customParam)
        {
            var offerEvent = new OfferEvent(
                new OfferAnalyticsModel("STORY"),
                action,
                Data.levelsComplete + 1,
                customParam);

            GameSession.BGSEventDispatcher.DispatchEvent(offerEvent);
        }
    }
    
    internal class MPEventSender : OfferEventSender
    {
        private readonly LCData _data;

        public MPEventSender(GameSession session, LCData data) : base(session)
        {
            _data = data;
        }

        public override void Send(string action)
        {
            var offerEvent = new OfferEvent(
                new OfferAnalyticsModel("MAGIC_POUCH"),
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                _data.Id);

            GameSession.BGSEventDispatcher.DispatchEvent(offerEvent);
        }
    }
    
    internal class CryptexEventSender : OfferEventSender
    {
        private readonly LCData _data;

        public CryptexEventSender(GameSession session, LCData data) : base(session)
        {
            _data = data;
        }

        public override void Send(string action)
        {
            var offerEvent = new OfferEvent(
                new OfferAnalyticsModel("CRYPTEX"),
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                _data.Id);

            GameSession.BGSEventDispatcher.DispatchEvent(offerEvent);
        }
    }
    
    internal class PuzzleEventSender : OfferEventSender
    {
        private readonly LCData _data;

        public PuzzleEventSender(GameSession session, LCData data) : base(session)
        {
            _data = data;
        }

        public override void Send(string action)
        {
            var offerEvent = new OfferEvent(
                new OfferAnalyticsModel("PUZZLE"),
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                _data.Id);

            GameSession.BGSEventDispatcher.DispatchEvent(offerEvent);
        }
        
        /// <summary>
        /// Keeps the label and level of Send(action) but reports customParam instead of _data.Id.
        /// </summary>
        public override void Send(string action, string customParam)
        {
            var offerEvent = new OfferEvent(
                new OfferAnalyticsModel("PUZZLE"),
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                customParam);

            GameSession.BGSEventDispatcher.DispatchEvent(offerEvent);
        }
    }
    
    internal class ROEventSender : OfferEventSender
    {
        private readonly LCData _data;

        public ROEventSender(GameSession session, LCData data) : base(session)
        {
            _data = data;
        }

        public override void Send(string action)
        {
            var offerEvent = new OfferEvent(
                new OfferAnalyticsModel("REGULAR_OFFER"),
                action,
                GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
                _data.Id);

            GameSession.BGSEventDispatcher.DispatchEvent(offerEvent);
        }
    }
}
