/*
 * Debug actions for the expeditions mode. Each handler fetches the ExpeditionModel from the
 * content manager and then does one of these: resets it, rewrites its completed-level count,
 * completes its tutorial, adjusts its star, energy or dynamite resources, or opens an expedition
 * screen. Handlers that change progress call Enter on the model afterwards, so the mode reopens on
 * the new state. The reset, level, tutorial and resource handlers return without effect when no
 * expedition model is loaded. OnPanelUpdate lets Enter in the level field apply the typed level.
 */
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.Resources;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Common.DebugMenu
{
    public class ExpeditionsDebugPanel : DebugMenuPanel
    {
        public InputField SelectedLevelInput;

        [UIAction]
        public void Clear()
        {
            var model = GameSession.ContentManager.GetModel<ExpeditionModel>();
            if (model == null)
            {
                return;
            }

            // Reset runs before the save so the cleared expedition state is what gets persisted,
            // and Enter then reopens the mode on that state.
            model.Reset();
            GameSession.PlayerProgress.SavePlayerProgress(false);
            model.Enter();
        }

        [UIAction]
        public void SetSelectedLevelAsCurrent()
        {
            // The field holds a 1-based level number, so typing 5 passes index 4; text that is not
            // a number makes int.Parse throw.
            SetCurrentLevel(int.Parse(SelectedLevelInput.text) - 1);
        }

        private void SetCurrentLevel(int index)
        {
            var model = GameSession.ContentManager.GetModel<ExpeditionModel>();
            if (model == null)
            {
                return;
            }

            // The 0-based index is stored as the completed count, so input 5 records four
            // completed levels.
            model.ExpeditionData.LevelsComplete = index;
            GameSession.PlayerProgress.SavePlayerProgress();
            model.Enter();
        }

        [UICallback]
        public void SkipTutorial()
        {
            var m = GameSession.ContentManager.GetModel<ExpeditionModel>();
            // The tutorial manager is reached through the session, so a missing model or a missing
            // session both end the call here.
            if (m?.ExpeditionSession == null)
            {
                return;
            }

            m.ExpeditionSession.TutorialManager.DBG_Complete();
            m.Enter();
        }

        [UICallback]
        public void AddStar()
        {
            GameSession.ContentManager.GetModel<ExpeditionModel>()?.ResourcesManager.AddResource(ExpeditionResource.Stars, 1);
        }

        [UICallback]
        public void RemoveStar()
        {
            GameSession.ContentManager.GetModel<ExpeditionModel>()?.ResourcesManager.SpendResource(ExpeditionResource.Stars, 1, "debug");
        }

        [UICallback]
        public void AddEnergy()
        {
            GameSession.ContentManager.GetModel<ExpeditionModel>()?.ResourcesManager.AddResource(ExpeditionResource.Energy, 200);
        }
            
        [UICallback]
        public void RemoveEnergy()
        {
            // Removes 5 energy per click, while AddEnergy grants 200.
            GameSession.ContentManager.GetModel<ExpeditionModel>()?.ResourcesManager.SpendResource(ExpeditionResource.Energy, 5, "debug");
        }
        
        [UICallback]
        public void RemoveAllEnergy()
        {
            var model = GameSession.ContentManager.GetModel<ExpeditionModel>();
            // Spends exactly the current amount, bringing energy to zero.
            model?.ResourcesManager.SpendResource(ExpeditionResource.Energy, model.ResourcesManager.Energy.GetCurrent(), "debug");
        }
        
        [UICallback]
        public void AddDynamite()
        {
            GameSession.ContentManager.GetModel<ExpeditionModel>()?.ResourcesManager.AddResource(ExpeditionResource.Dynamite, 1);
        }

        [UICallback]
        public void RemoveDynamite()
        {
            GameSession.ContentManager.GetModel<ExpeditionModel>()?.ResourcesManager.SpendResource(ExpeditionResource.Dynamite, 1, "debug");
        }
        
        [UICallback]
        public void OpenExpeditions()
        {
            GameSession.ContentManager.GetModel<ExpeditionModel>().Enter();
        }
        
        [UICallback]
        public void OpenMatch3()
        {
            var model = GameSession.ContentManager.GetModel<ExpeditionModel>();
            // The context is cast to the expedition-specific type to reach EnterMatch3, and the
            // match starts with a fresh StartBoostersInfo.
            var context = GameSession.Match3ContextKeeper.CreateContext(Match3.Match3ContextType.Expeditions) as Match3.Match3ContextExpeditions;
            context.EnterMatch3(new StartBoostersInfo());
        }
        
        [UICallback]
        public void OpenTestScene()
        {
            // The UI is cleared before the loader state takes over.
            UiManager.Clear();
            var model = GameSession.ContentManager.GetModel<ExpeditionModel>();
            var testScene = new ExpeditionsGameState(GameSession, model);
            // Wraps the expedition game state in a loader that shows the model's loading UI path
            // and loads the scene named "TestScene"; the two flags are passed through as true.
            var loader = new LevelLoaderState(model.UIHelper.GetLoadingUIPath(), GameSession, testScene, "TestScene", true, true);
            GameSession.FSM.SetState(loader);
        }

        public override void OnPanelUpdate()
        {
            base.OnPanelUpdate();

            // Continues only on a Return or keypad Enter press in this frame.
            if (!Input.GetKeyDown(KeyCode.Return) && !Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                return;
            }

            // Applies the level only while the level input field has focus, so Enter pressed
            // elsewhere in the panel does nothing here.
            if (EventSystem.current.currentSelectedGameObject == SelectedLevelInput.gameObject)
            {
                SetSelectedLevelAsCurrent();
            }
        }
    }
}
