using System;
using UI;

namespace GameEvents.Puzzle.UI
{
    /// <summary>
    /// Opened from the bag in the puzzle scene: tells how the coins that open puzzle parts are won, and sends the
    /// player back to the town to play the next level.
    /// </summary>
    public class CNYPointsUI : WindowUIBase
    {
        private Action _onCancel;

        public WindowUIBase Initialize(Action onCancel)
        {
            base.Initialize();

            _onCancel = onCancel;

            return this;
        }

        public override void OnCancelClick()
        {
            base.OnCancelClick();

            _onCancel?.Invoke();

            GameSession.FSM.State.PlayButtonSound();
        }

        public override void OnDarkVeilClicked()
        {
            base.OnDarkVeilClicked();
            _onCancel?.Invoke();
        }

        [UIAction]
        public void OnClickPlay()
        {
            GameSession.FSM.State.PlayButtonSound();

            Close(() =>
            {
                Destroy();
                GameSession.EventChainManager.EventsChain.Add(new SelfOrderableEventChain.Entries.StartLevel());

                GameSession.FSM.SetState(new LevelLoaderState(GameSession, new TownSupreme(GameSession),
                    "TownScene", true));
            });
        }
    }
}
