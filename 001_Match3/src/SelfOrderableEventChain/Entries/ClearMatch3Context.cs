/*
 * Instant standard entry that clears the match-3 context only if that context is still the one
 * that was current when the entry was constructed.
 */
namespace SelfOrderableEventChain.Entries
{
    internal class ClearMatch3Context : ChainEntryStandard
    {
        private Match3.Match3ContextBase contextOnCreate;
        
        public ClearMatch3Context(GameSession gameSession) : base(ChainEntryId.match3Context_CLEAR)
        {
            contextOnCreate = gameSession.Match3ContextKeeper.Current;
        }

        public override bool IsInstant()
        {
            return true;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            
            // A context made current after construction is left alone; if both are null,
            // ClearContext still runs.
            if (GameSession.Match3ContextKeeper.Current == contextOnCreate)
            {
                GameSession.Match3ContextKeeper.ClearContext();
            }
        }
    }
}
