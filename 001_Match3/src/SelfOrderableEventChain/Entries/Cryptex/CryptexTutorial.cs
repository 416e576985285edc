/*
 * Tutorial chain entry for Cryptex. On enter it flags the tutorial as started and shows the model.
 * On exit it records the tutorial as complete in player progress and saves.
 */
using LoadableContent.Cryptex;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Entries.Expeditions;
using SelfOrderableEventChain.Resumers;

namespace SelfOrderableEventChain.Entries.Cryptex
{
    internal class CryptexTutorial : ChainEntryStandard
    {
        private readonly CryptexModel _model;
        
        public CryptexTutorial(CryptexModel model)
            : base(ChainEntryId.tutorial_CRYPTEX) {
            _model = model;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _model.TutorialInitiate = true;
            _model.Show();
        }

        public override void OnExit()
        {
            base.OnExit();
            GameSession.PlayerProgress.CryptexState.TutorialCompleteState = true;
            // The flag is written to progress and saved only when the chain leaves this entry.
            GameSession.PlayerProgress.SavePlayerProgress(false);
        }

        public override bool IsInstant() {
            return false;
        }
    }
}
