/*
 * Starts the stories town tutorial by flagging the story model. It then shows
 * StoriesTownTutorialUI initialized with that model and turns off its physical closing.
 */
using LoadableContent.Story;
using SelfOrderableEventChain.Resumers;
using UI.StoriesTownTutorialUI;

namespace SelfOrderableEventChain.Entries
{
    internal class StoriesTownTutorial : ChainEntryStandard
    {
        /// <summary>
        /// This session is passed in explicitly and used for GetOrCreateUi instead of
        /// this.GameSession.
        /// </summary>
        private readonly GameSession _session;
        private readonly StoryModel _model;

        public StoriesTownTutorial(GameSession session, StoryModel model) : base(ChainEntryId.tutorial_STORIES_TOWN)
        {
            _session = session;
            _model = model;
        }

        public override void OnEnter()
        {
            _model.TutorialInitiate = true;
            var ui = UiManager.GetOrCreateUi<StoriesTownTutorialUI>(_session);
            ui.Initialize(_model).ShowWindow();
            ui.SetPhysicalClosable(false);
        }

        public override bool IsInstant() => false;
    }
}
