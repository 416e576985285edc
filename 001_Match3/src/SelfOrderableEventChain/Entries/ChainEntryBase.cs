/*
 * Base types for event chain entries. Each entry carries an id and gets its GameSession and Chain
 * through SetContext. Each exposes empty lifecycle hooks and decides by resumer type whether a
 * given resumer applies to it.
 */
using Events.UIEvents;
using SelfOrderableEventChain.Resumers;

namespace SelfOrderableEventChain.Entries
{
    public abstract class ChainEntry<TResumer> : ChainEntryBase where TResumer : ChainResumer
    {
        /// <summary>
        /// True when the resumer is TResumer or derives from it; a null resumer gives false.
        /// </summary>
        public override bool CanResume(ChainResumer resumer)
        {
            return resumer is TResumer;
        }

        protected ChainEntry(ChainEntryId id) : base(id)
        {
        }
    }

    public abstract class ChainEntryBase
    {
        public readonly ChainEntryId Id;

        protected GameSession GameSession;
        protected Chain.Chain Chain;

        public abstract bool IsInstant();
        public abstract bool CanResume(ChainResumer resumer);

        protected ChainEntryBase(ChainEntryId id)
        {
            Id = id;
        }

        /// <summary>
        /// Needed before OnEnter in any entry that reads GameSession or Chain; returns the same
        /// entry for call chaining.
        /// </summary>
        public ChainEntryBase SetContext(GameSession gameSession, Chain.Chain chain)
        {
            GameSession = gameSession;
            Chain = chain;
            return this;
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnUIEvent(UIEventBase e)
        {
        }
    }

    /// <summary>
    /// Entries of this kind accept StandardChainResumer or any type derived from it.
    /// </summary>
    public abstract class ChainEntryStandard : ChainEntry<StandardChainResumer>
    {
        protected ChainEntryStandard(ChainEntryId id) : base(id)
        {
        }
    }
}
