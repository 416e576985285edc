/*
 * Chain entry that shows the Confectum model when entered. It is not instant, so the chain waits
 * for a later resume.
 */
using LoadableContent.Confectum;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Resumers;

namespace SelfOrderableEventChain.Entries.Confectum
{
    internal class ConfectumAutoshow : ChainEntryStandard
    {
        private readonly ConfectumModel _model;

        public ConfectumAutoshow(ConfectumModel model)
            : base(ChainEntryId.autoshow_CONFECTUM)
        {
            this._model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            
            _model.Show();
        }

        public override bool IsInstant()
        {
            return false;
        }
    }
}
