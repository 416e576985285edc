
/*
 * Debug buttons that add or remove lives and start or end infinite-lives time on a LivesState,
 * saving progress after each change.
 */
namespace UI.Common.DebugMenu
{
    class LivesDebugPanel : DebugMenuPanel
    {
        /// <summary>
        /// Re-read from the active FSM state on every access, so changes go to whichever state is
        /// current at click time.
        /// </summary>
        private LivesState LivesState => GameSession.FSM.State.GetState().LivesState;

        [UIAction]
        public void Add()
        {
            LivesState.AddLives(1);
            GameSession.PlayerProgress.SavePlayerProgress(false);
        }
        
        [UIAction]
        public void Remove()
        {
            LivesState.RemoveOneLife();
            GameSession.PlayerProgress.SavePlayerProgress(false);
        }
        
        [UIAction]
        public void Infinite5()
        {
            // The argument is in seconds, so this adds five seconds; Infinite3600 adds one hour.
            AddInfinite(5);
        }
        
        [UIAction]
        public void Infinite3600()
        {
            AddInfinite(3600);
        }
        
        [UIAction]
        public void CompleteInfinite()
        {
            LivesState.CompleteInfiniteLives();
            GameSession.PlayerProgress.SavePlayerProgress(false);
        }
        
        [UIAction]
        public void AddInfinite(int seconds)
        {
            LivesState.AddInfiniteLives(seconds);
            GameSession.PlayerProgress.SavePlayerProgress(false);
        }
        
        [UIAction]
        public void NextIn5Seconds()
        {
            
        }
    }
}
