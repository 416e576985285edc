/*
 * A request to open level selection, handled by OpenSelectLevelHandler. That handler creates a
 * context from ContextType whenever Context is still null.
 */
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Match3;

namespace Events.UIEvents.Town
{
    public class OpenSelectLevelEvent : UIEventBase
    {
        public int? Current;
        public int? From;
        public StartBoosterType freeBoostersToShow = StartBoosterType.None;
        public bool showChestReward = false;
        public Match3ContextBase Context = null;
        public Match3ContextType ContextType;
        public bool Closable { get; }
        
        public StartBoosterType boosterToSelect = StartBoosterType.None;

        /// <summary>
        /// ContextType is read from the given context, so context must not be null here. This is
        /// the only constructor that sets boosterToSelect.
        /// </summary>
        public OpenSelectLevelEvent(bool closable, Match3ContextBase context, StartBoosterType freeBoostersToShow = StartBoosterType.None, bool showChestReward = false,
            StartBoosterType boosterToSelect = StartBoosterType.None)
        {
            Closable = closable;
            this.freeBoostersToShow = freeBoostersToShow;
            this.showChestReward = showChestReward;
            this.boosterToSelect = boosterToSelect;
            Context = context;
            ContextType = Context.Type;
        }
        
        /// <summary>
        /// Context stays null so the handler can create it from contextType. Here boosterToSelect
        /// keeps its default, None.
        /// </summary>
        public OpenSelectLevelEvent(bool closable, Match3ContextType contextType, StartBoosterType freeBoostersToShow = StartBoosterType.None, bool showChestReward = false)
        {
            Closable = closable;
            this.freeBoostersToShow = freeBoostersToShow;
            this.showChestReward = showChestReward;
            ContextType = contextType;
        }

        /// <summary>
        /// Each level is set only while it is still unset. For example, after TrySetLevels(5, 3), a
        /// later TrySetLevels(7, 7) leaves Current at 5 and From at 3.
        /// </summary>
        public OpenSelectLevelEvent TrySetLevels(int current, int from)
        {
            if (Current == null) Current = current;
            if (From == null) From = from;
            return this;
        }
    }
}
