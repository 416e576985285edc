/*
 * Puzzle event widget. Initialize stores the model, starts a localized countdown and shows the
 * current points, then activates the widget. Once the tutorial is started or done, a click loads
 * the puzzle scene through a level loader state. Before that, a click replaces the event chain
 * with the town tutorial entry and runs it.
 */
using Assets.Scripts.UI.Widgets;
using GameEvents.Puzzle.Logic;
using SelfOrderableEventChain.Entries.Puzzles.CNY;
using TMPro;
using UI.Common.Timer;
using UnityEngine;
using UnityEngine.UI;
using UiReactive = UniRx.UI;
using Utils;
using Utils.LocaleData;
using Welrafen.MCMU.GD;

namespace UI.Widgets.PuzzleWidget
{
    public class PuzzleWidgetUI : WidgetBase
    {
        public TimerComponentProxy TimerProxy;
        public TextMeshProUGUI Count;

        private PuzzleModel _model;

        #region Initializaer
        public void Initialize(PuzzleModel model)
        {
            _model = model;
            TimerProxy.Formatter = time => TimeFormat.SecondsToDurationTimer72Hour(time).Localize();
            TimerProxy.Countdown(model.GetTimerInSeconds);
            UpdateCoins();

            gameObject.SetActive(true);
        }

        public void UpdateCoins()
        {
            var activeState = GameSession.PlayerProgress.PuzzleState.GetActive();
            // With no active puzzle state, the previous text stays.
            if (activeState != null)
            {
                Count.text = activeState.Points.ToString();
            }
        }
        #endregion

        #region UiCallbacks
        [UIAction]
        public void OnClick()
        {
            GameSession.SoundController.PlaySound(AudioClipName.button_click, 1f, 1f);

            if (_model.TutorialComplete || _model.TutorialInitiate)
            {
                // Switches the FSM to a loader that shows the model's loading UI, then enters a
                // PuzzleGameState for this model in the CNYScene scene.
                GameSession.FSM.SetState(new LevelLoaderState(_model.GetLoadingUIPath(), GameSession, new PuzzleGameState(GameSession, _model), "CNYScene", true));

                _model.TrackAction("ICON_CLICK");
            }
            else
            {
                // Clearing first makes the tutorial the only queued entry.
                GameSession.EventChainManager.Clear();
                GameSession.EventChainManager.EventsChain.Add(new PuzzleCNYTownTutorial(_model));
                GameSession.EventChainManager.ExecuteChain();
            }
        }
        #endregion
    }
}
