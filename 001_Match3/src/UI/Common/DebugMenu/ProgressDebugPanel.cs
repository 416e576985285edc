/*
 * Debug actions that rewrite the saga progress and then reload the town scene. Clear replaces the
 * player progress with a fresh one that keeps only the user id, then re-creates the command
 * processor and sound controller. The other actions move the current level to a typed 1-based
 * number, one level forward, or past the last level of the current building or world.
 */
using Match3;
using Town.Management;
using UI.LevelLoadingUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Common.DebugMenu
{
    class ProgressDebugPanel : DebugMenuPanel
    {
        public InputField SelectedLevelInput;

        [UIAction]
        public void Clear()
        {
            GameSession.SetPlayerProgress(new PlayerProgress(GameSession.PlayerProgress.UserID, null));
            GameSession.SetPlayerProgress(GameSession.PlayerProgress);
            // The command processor and sound controller are set up again after the progress swap,
            // in this order.
            GameSession.SetCommandProcessor();
            GameSession.InitSoundController();
            // Applies the typed level to the fresh progress. SetCurrentLevel already saves and
            // reloads, and the two lines below save and reload once more.
            SetSelectedLevelAsCurrent();
            GameSession.PlayerProgress.SavePlayerProgress(false);
            
            ReloadTownScene();
        }

        [UIAction]
        public void CompleteCurrent()
        {
            GameSession.PlayerProgress.CompleteCurrentLevel();
            GameSession.PlayerProgress.SavePlayerProgress(false);
            
            ReloadTownScene();
        }

        [UIAction]
        public void CompleteCurrentBuilding()
        {
            var currentLastLevel = WorldsMapping.Instance.GetLastLevelIndexInBuilding(GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex);
            // One past the building's last index: if its last level index is 19, the current level
            // becomes 20.
            GameSession.PlayerProgress.SetCurrentLevel(currentLastLevel + 1);
            GameSession.PlayerProgress.SavePlayerProgress(false);

            ReloadTownScene();
        }
        
        [UIAction]
        public void CompleteCurrentWorld()
        {
            var currentLastLevel = WorldsMapping.Instance.GetLastLevelIndexOfCurrentWorld(GameSession.PlayerProgress.Match3ProgressState.currentLevelIndex);
            // Same step for the whole world, using the world's last level index.
            GameSession.PlayerProgress.SetCurrentLevel(currentLastLevel + 1);
            GameSession.PlayerProgress.SavePlayerProgress(false);
            
            ReloadTownScene();
        }

        [UIAction]
        public void SetSelectedLevelAsCurrent()
        {
            // The field holds a 1-based number, so input 5 sets index 4; text that is not a number
            // makes int.Parse throw.
            SetCurrentLevel(int.Parse(SelectedLevelInput.text) - 1);
        }

        private void SetCurrentLevel(int index)
        {
            GameSession.PlayerProgress.SetCurrentLevel(index);
            GameSession.PlayerProgress.SavePlayerProgress(false);
            
            ReloadTownScene();
        }

        protected virtual void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Return) && !Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                return;
            }

            // Enter applies the level only while the level field has focus.
            if (EventSystem.current.currentSelectedGameObject == SelectedLevelInput.gameObject)
            {
                SetSelectedLevelAsCurrent();
            }
        }
    }
}
