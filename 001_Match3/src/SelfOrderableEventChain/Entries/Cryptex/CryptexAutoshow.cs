/*
 * Chain entry that shows the Cryptex model when entered; it is not instant, so the chain waits for
 * a resume.
 */
using LoadableContent.Cryptex;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Entries.Expeditions;
using SelfOrderableEventChain.Resumers;

namespace SelfOrderableEventChain.Entries.Cryptex
{
    public class CryptexAutoshow : ChainEntryStandard
    {
        private readonly CryptexModel _model;

        public CryptexAutoshow(CryptexModel model)
            : base(ChainEntryId.autoshow_CRYPTEX)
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
