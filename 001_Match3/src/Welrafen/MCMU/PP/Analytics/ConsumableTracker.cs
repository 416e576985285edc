/*
 * Sends item-count analytics through BGS. Construction builds a snapshot of each item's paid plus
 * free count, keyed by item id and tagged with the literal "$userID$" under "user_fk". It sends
 * that snapshot as "consumables" and inserts it into "wallet", then subscribes to UI events. Each
 * ItemCountChangedEvent goes to Track. Track sends a spend or hoard record carrying player
 * progress, FSM state and, when present, match-3 level fields, then inserts a fresh wallet
 * snapshot. Every BGS call is skipped when BGS is null.
 */
using Events.UIEvents;
using System.Collections.Generic;
using Welrafen.Bugaga;
using UnityEngine;

namespace Welrafen.MCMU.PP.Analytics
{
    public class ConsumableTracker : UIEventSubscriber
    {
        /// <summary>
        /// Read on every call, so each record reflects the session's progress, FSM state and
        /// match-3 context at that moment.
        /// </summary>
        private readonly GameSession _session;
        
        public ConsumableTracker(GameSession session)
        {
            _session = session;
            
            var consumables = ConstructConsumables();
            
            consumables["user_fk"] = "$userID$";
            BGS?.CreateExtended(consumables, "consumables");
            BGS?.InsertExtended(consumables, "wallet");

            // Called after the initial records are sent, so tracking begins only after the first
            // wallet snapshot exists.
            Subscribe();
        }
        
        /// <summary>
        /// Resolved through the session's dispatcher on each access; when BGS is null, the ?. calls
        /// below do nothing.
        /// </summary>
        private StatSessionWrapper BGS => _session.BGSEventDispatcher.BGS;

        /// <summary>
        /// Only ItemCountChangedEvent is handled; other UI events are ignored, and price stays at
        /// its default of 0.
        /// </summary>
        protected override void OnUiEvent(UIEventBase e)
        {
            if (e is ItemCountChangedEvent sytarex)
            {
                Track(sytarex.ID, sytarex.Delta, sytarex.Source);
            }
        }

        /// <summary>
        /// The sign of amount picks the event name and only its magnitude is logged. For example,
        /// -3 gives amount "3" under consumable_spend, and 0 also goes to consumable_spend because
        /// it is not greater than 0.
        /// </summary>
        public void Track(string consumable, int amount, string source, int price = 0)
        {
            // All values are strings. A null or empty source becomes "unknown", and payload and
            // usd_rating are always "0".
            var analyticsEvent = new Dictionary<string, string>
            {
                { "user_fk" , "$userID$" },
                { "consumable", consumable },
                {"amount", Mathf.Abs(amount).ToString()},
                {"price", price.ToString()},
                {"payload", "0"},
                {"usd_rating", "0"},
                {"progress", _session.PlayerProgress.Match3ProgressState.CompletedLevelCount.ToString()},
                {"source", string.IsNullOrEmpty(source) ? "unknown" : source},
                {"game_mode", _session.FSM.State.GameMode},
                {"content_id", _session.FSM.State.ContentID},
                {"screen", _session.FSM.State.Screen}
            };

            var context = _session.Match3ContextKeeper.Current;
            // The level keys are added only while a match-3 context is current; otherwise they are
            // absent from the record.
            if (context != null)
            {
                analyticsEvent["game_id"] = context.GameID.ToString();
                analyticsEvent["group_id"] = context.LevelStructure.GetGroupId();
                analyticsEvent["level_id"] = context.LevelStructure.Id.ToString();
                analyticsEvent["version"] = context.LevelStructure.Version.ToString();
            }
            
            BGS?.CreateExtended(analyticsEvent, amount > 0 ? "consumable_hoard" : "consumable_spend");
            
            // A new dictionary is built here, so adding "user_fk" does not affect the one already
            // sent.
            var consumables = ConstructConsumables();
            
            consumables["user_fk"] = "$userID$";
            BGS?.InsertExtended(consumables, "wallet");
        }
        
        /// <summary>
        /// Returns a new dictionary with one entry per item state. For example, Count 2 and
        /// FreeCount 3 give "5". Because the indexer is used, a repeated Id keeps the last state's
        /// value instead of throwing.
        /// </summary>
        private Dictionary<string, string> ConstructConsumables()
        {
            var data = new Dictionary<string, string>();
            foreach (var state in _session.PlayerProgress.Items.States)
            {
                data[state.Id] = (state.Count + state.FreeCount).ToString();
            }
            return data;
        }
    }
}
