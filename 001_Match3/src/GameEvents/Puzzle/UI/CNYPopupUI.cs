using LoadableContent.Puzzle.Logic;
using UI;

namespace GameEvents.Puzzle.UI
{
    /// <summary>
    /// The town's popup of the puzzle event when the player has coins enough to open a part: goes to the puzzle
    /// scene, or closes and lets the event chain go on.
    /// </summary>
    public class CNYPopupUI : WindowUIBase
    {
        private PuzzleModel _model;

        public WindowUIBase Initialize(PuzzleModel model)
        {
            base.Initialize();

            _model = model;

            return this;
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();
            GameSession.FSM.State.PlayButtonSound();
            ResumeChain();
        }

        public override void OnDarkVeilClicked()
        {
            base.OnDarkVeilClicked();
            ResumeChain();
        }

        [UIAction]
        public void OnClickGo()
        {
            GameSession.FSM.State.PlayButtonSound();

            Close(() =>
            {
                Destroy();
                GameSession.EventChainManager.Clear();
                GameSession.FSM.SetState(new LevelLoaderState(_model.GetLoadingUIPath(), GameSession,
                    new PuzzleGameState(GameSession, _model), "CNYScene"));
            });
        }

        private void ResumeChain()
        {
            GameSession.EventChainManager.ResumeChain(new SelfOrderableEventChain.Resumers.StandardChainResumer());
        }
    }
}
