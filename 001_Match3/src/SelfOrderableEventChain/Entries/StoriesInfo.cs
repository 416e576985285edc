/*
 * Chain entry that, when entered, calls ShowInfo on the story model given at construction. It does
 * not call base.OnEnter and does nothing else.
 */
namespace SelfOrderableEventChain.Entries
{
    using LoadableContent.Story;
    using SelfOrderableEventChain.Resumers;

    internal class StoriesInfo : ChainEntryStandard
    {
        private readonly StoryModel _model;

        public StoriesInfo(StoryModel model) : base(ChainEntryId.popup_STORIES_INFO)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            _model.ShowInfo();
        }

        public override bool IsInstant() => false;
    }
}
