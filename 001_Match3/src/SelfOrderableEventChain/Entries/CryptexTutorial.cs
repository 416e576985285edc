/*
 * Event chain tutorial entry. On enter it flags the cryptex model as started and raises the info
 * event; on exit it marks the tutorial complete in player progress and saves.
 */
using LoadableContent.CryptexGD;
using Events.UIEvents;

namespace SelfOrderableEventChain.Entries
{
    class CryptexTutorial : ChainEntryStandard
    {
        readonly CryptexModel _model;

        public CryptexTutorial(CryptexModel model)
            : base(ChainEntryId.tutorial_CRYPTEX)
        {
            _model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _model.TutorialInitiate = true;
            UIEventManager.OnEvent(new OpenCryptexInfoEvent(_model));
        }

        public override void OnExit()
        {
            base.OnExit();
            GameSession.PlayerProgress.CryptexState.TutorialCompleteState = true;
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        public override bool IsInstant()
        {
            return false;
        }
    }
}
