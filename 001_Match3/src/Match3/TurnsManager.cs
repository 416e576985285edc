/*
 * Keeps the number of remaining moves, which starts from the level's move count, and how many
 * times moves were bought or granted by an ad. Every change raises TurnCountChangedEvent. Moves
 * from ads and purchases are also reported to the trackers of active MagicPouch and Confectum
 * models and to the session's consumable tracker.
 */
using Events.UIEvents;
using Events.UIEvents.Match3;
using LoadableContent.Confectum;
using LoadableContent.MagicPouch;

namespace Match3
{
    public class TurnsManager
    {
        public int Turns { get; private set; }
        public int ContinuedTimes { get; private set; }
        public int ContinuedByAdTimes { get; private set; }

        private readonly GameSession _session;
        private readonly Match3ContextBase _context;
        
        public TurnsManager(GameSession session, Match3ContextBase context)
        {
            _session = session;
            _context = context;
            Turns = context.LevelStructure.GetMovesCount();
        }

        /// <summary>
        /// Takes one move per call and raises the change event; the count is not clamped here.
        /// </summary>
        public void OnMoveMade()
        {
            Turns--;
            UIEventManager.OnEventAction(new TurnCountChangedEvent());
        }

        /// <summary>
        /// Adds moves without counting a continue or tracking anything.
        /// </summary>
        public void OnMoveAdded(int count)
        {
            Turns += count;
            UIEventManager.OnEventAction(new TurnCountChangedEvent());
        }

        public void OnMoveAddedByAd(int count)
        {
            Turns += count;
            // The counter is raised before Track runs, so the first ad continue reports 1, with a
            // price of 0.
            ContinuedByAdTimes++;
            UIEventManager.OnEventAction(new TurnCountChangedEvent());
            Track(count, 0, "advert");
        }
        
        public void OnBuyExtraTurns(int count, int price)
        {
            // Counted before tracking, so buying 5 moves for the first time tracks amount 5 with
            // ContinuedTimes 1.
            ContinuedTimes++;
            Turns += count;
            UIEventManager.OnEventAction(new TurnCountChangedEvent());
            Track(count, price, "bought");
        }
        
        /// <summary>
        /// Sets an absolute count without any tracking.
        /// </summary>
        public void CheatSetTurnCount(int count)
        {
            Turns = count;
            UIEventManager.OnEventAction(new TurnCountChangedEvent());
        }

        private void Track(int amount, int price, string source)
        {
            foreach (var confectum in _context.GetActiveContentModels<MagicPouchModel>())
            {
                confectum.Tracker.TrackExtraTurns(confectum, _context, amount, ContinuedTimes, ContinuedByAdTimes, price, source);
            }
            
            foreach (var confectum in _context.GetActiveContentModels<ConfectumModel>())
            {
                confectum.Tracker.TrackExtraTurns(confectum, _context, amount, ContinuedTimes, ContinuedByAdTimes, price, source);
            }
            
            _session.ConsumableTracker.Track("extra_turns", amount, price, source);
        }
    }
}
