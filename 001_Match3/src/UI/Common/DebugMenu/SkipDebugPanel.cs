/*
 * Debug actions that mark tutorials and first-time dialogs as done in player progress. Each action
 * saves after its change and reloads the town scene. Steps that need a content model return early
 * when that model isn't loaded. All runs six of the steps in a row, but not Expeditions.
 */
using LoadableContent.Expeditions;
using LoadableContent.Puzzle.Logic;
using LoadableContent.Story;
using LoadableContent.Tournament;
using Utils;

namespace UI.Common.DebugMenu
{
    class SkipDebugPanel : DebugMenuPanel
    {
        [UIAction]
        public void All()
        {
            // BlockReload is true while the six steps run, each of which still calls
            // ReloadTownScene itself. It is cleared before the single final reload.
            BlockReload = true;
            FirstLevel();
            AirBalloon();
            FortuneWheel();
            Tournaments();
            Puzzles();
            Stories();
            BlockReload = false;
            ReloadTownScene();
        }

        [UIAction]
        public void FirstLevel()
        {
            // Sets the current level to 1 and saves.
            GameSession.PlayerProgress.SetCurrentLevel(1);
            GameSession.PlayerProgress.SavePlayerProgress();
            
            ReloadTownScene();
        }

        [UIAction]
        public void AirBalloon()
        {
            GameSession.PlayerProgress.AirBalloonState.CompleteTutorial();
            GameSession.PlayerProgress.SavePlayerProgress();
            
            ReloadTownScene();
        }

        [UIAction]
        public void FortuneWheel()
        {
            GameSession.PlayerProgress.FortuneWheelState.TutorialCompleteState = true;
            GameSession.PlayerProgress.SavePlayerProgress();
            
            ReloadTownScene();
        }

        [UIAction]
        public void Tournaments()
        {
            var model = GameSession.ContentManager.GetModel<TournamentModel>();
            if (model == null) return;

            // Marks the initial dialog as shown for every TournamentType value in the enum.
            foreach (TournamentType tournamentType in System.Enum.GetValues(typeof(TournamentType)))
            {
                GameSession.PlayerProgress.TournamentsState.SetInitialDialogShowed(tournamentType, true);
            }
            GameSession.PlayerProgress.SavePlayerProgress();
            
            ReloadTownScene();    
        }
        
        [UIAction]
        public void Puzzles()
        {
            var model = GameSession.ContentManager.GetModel<PuzzleModel>();
            if (model == null) return;
            
            model.CompleteTutorial();
            GameSession.PlayerProgress.SavePlayerProgress();
            
            ReloadTownScene();
        }

        [UIAction]
        public void Stories()
        {
            var model = GameSession.ContentManager.GetModel<StoryModel>();
            if (model == null) return;
            
            // Completes both story tutorials through the model's own save methods, then saves
            // player progress again.
            model.CompleteTutorialAndSave();
            model.CompleteSceneTutorialAndSave();
            GameSession.PlayerProgress.SavePlayerProgress();
            
            ReloadTownScene();
        }

        [UIAction]
        public void Expeditions()
        {
            var model = GameSession.ContentManager.GetModel<ExpeditionModel>();
            if (model == null) return;

            // The flag is written directly on the model's data and persisted by the
            // player-progress save that follows.
            model.ExpeditionData.SagaTutorialCompleted = true;
            GameSession.PlayerProgress.SavePlayerProgress();
            ReloadTownScene();
        }
    }
}
