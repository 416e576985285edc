/*
 * Chain entry that runs base.OnEnter and then calls Show on the magic pouch model given at
 * construction. All display work is delegated to MagicPouchModel.Show.
 */
namespace SelfOrderableEventChain.Entries.MagicPouch
{
    using LoadableContent.MagicPouch;
    using LoadableContent.MagicPouch.UI;

    internal class MagicPouchAutoshow : ChainEntryStandard
    {
        private readonly MagicPouchModel _model;

        public MagicPouchAutoshow(MagicPouchModel model) : base(ChainEntryId.autoshow_MAGIC_POUCH)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _model.Show();
        }

        public override bool IsInstant() => false;
    }
}
