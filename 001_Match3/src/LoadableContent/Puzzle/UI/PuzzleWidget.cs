/*
 * Puzzle widget and its injection. The widget shows the current point count and, once the tutorial
 * is complete or has started, loads the puzzle scene on click; before that, it starts the town
 * tutorial chain.
 */
using Events.UIEvents;
using Events.UIEvents.Town;
using LoadableContent.Puzzle.Logic;
using TMPro;
using UI.Components.Module;
using UI.TownMainUI;
using UI.Widgets;
using UI;
using UnityEngine;

namespace LoadableContent.Puzzle.UI
{
    public class PuzzleWidgetInjection : ModuleInjection
    {
        public readonly PuzzleModel Model;
        
        /// <summary>
        /// The prefab path is fixed apart from the prefab name, and the order is 3, as for other
        /// main widgets.
        /// </summary>
        public PuzzleWidgetInjection(PuzzleModel model, string prefab, string rootID)
            : base($"event_puzzles_chinese_new_year/Injections/{prefab}", rootID, model.ID, 3)
        {
            Model = model;
        }
    }

    public class PuzzleWidget : Widget
    {
        public TextMeshProUGUI Count;

        private PuzzleModel _model;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            _model = ((PuzzleWidgetInjection) injection).Model;

            Initialize(session, _model.GetTimer);
            
            // The count is set only when the widget initializes, so later point changes appear
            // only after it initializes again.
            Count.text = _model.Points.ToString();
        }

        [UIAction]
        public override void OnClick()
        {   
            base.OnClick();

            if (_model.TutorialComplete || _model.TutorialInitiate)
            {   
                // Switches state to a loader that shows the template's loading UI and then enters
                // the puzzle game state in the named scene.
                GameSession.FSM.SetState(new LevelLoaderState(_model.GetLoadingUIPath(), GameSession, new PuzzleGameState(GameSession, _model), "CNYScene"));
                
                _model.TrackAction("ICON_CLICK");
                UIEventManager.OnEvent(new WidgetEvent("WidgetEvent.CLICKED", this));
            }
            else
            {
                // The chain is cleared so that only the tutorial entry runs.
                GameSession.EventChainManager.Clear();
                GameSession.EventChainManager.EventsChain.Add(new SelfOrderableEventChain.Entries.Puzzles.CNY.PuzzleCNYTownTutorial(_model));
                GameSession.EventChainManager.ExecuteChain();
            }
        }
    }
}
