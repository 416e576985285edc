/*
 * Debug panel that loads a saga match-3 level by number or at random. The typed 1-based number is
 * checked against the level provider. LoadLevel then builds a saga context and a prewarm state
 * with the level loading UI, and hands that state to a loader state for "Match3Scene".
 */
using Match3;
using UI.LevelLoadingUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;

namespace UI.Common.DebugMenu
{
    class LevelsDebugPanel : DebugMenuPanel
    {
        public InputField Level;

        protected override void OnEnable()
        {
            // Focuses the level field when the panel opens so a number can be typed at once.
            EventSystem.current.SetSelectedGameObject(Level.gameObject);
        }

        protected virtual void Update()
        {
            // Enter triggers a load whether or not the field has focus.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                LoadSelectedLevel();
            }
        }

        [UIAction]
        public void LoadSelectedLevel()
        {
            if (Level == null)
                return;
            
            var str = Level.text;
            int result = -1;
            if (int.TryParse(str, out result))
            {
                // Rejects zero, negatives and numbers with no level behind them; input 1 loads
                // index 0.
                if (result > 0 && GameSession.Match3LevelsProvider.GetLevel(result - 1) != null)
                {
                    LoadLevel(result - 1);
                }
            }
            else
            {
                // Text that is not a number is cleared and the field refocused for another try.
                Level.text = string.Empty;
                EventSystem.current.SetSelectedGameObject(Level.gameObject);
            }
        }

        [UIAction]
        public void LoadLevel(int index)
        {
            var model = GameSession.Match3LevelsProvider.GetLevel(index) as Match3LevelStructure;
            var context = GameSession.Match3ContextKeeper.CreateContext(model, Match3.Match3ContextType.Saga);
            var state = new Match3PrewarmState(UIPath.FromType<LevelLoadingUI.LevelLoadingUI>(),GameSession, context, new StartBoostersInfo());
            GameSession.FSM.SetState(new LevelLoaderState(GameSession, state, "Match3Scene", false, true));
        }

        [UIAction]
        public void LoadRandom()
        {
            // Unity's integer Random.Range excludes its maximum, so the index runs from 0 to count
            // minus 1.
            LoadLevel(Random.Range(0, GameSession.Match3LevelsProvider.GetLevelsCount()));
        }
    }
}
