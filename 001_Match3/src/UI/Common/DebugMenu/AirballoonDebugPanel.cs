/*
 * Debug actions for the air-balloon state kept in player progress: complete its tutorial, reset
 * it, make it available, or fake a win and open its window. Each action then reloads the town,
 * refreshes the world screen or hides the debug menu.
 */
using UnityEngine;
using UI.WorldScreen;

namespace UI.Common.DebugMenu
{
    class AirballoonDebugPanel : DebugMenuPanel
    {
        [UIAction]
        public void CompleteAirBalloonTutorial()
        {
            GameSession.PlayerProgress.AirBalloonState.CompleteTutorial();
            ReloadTownScene();
        }

        [UIAction]
        public void ResetAirBalloon()
        {
            GameSession.PlayerProgress.AirBalloonState.DBG_Reset();
            ReloadTownScene();
        }

        [UIAction]
        public void SetAirBalloonAvailable()
        {
            // Resetting first means the tutorial completion is applied to a freshly reset state.
            GameSession.PlayerProgress.AirBalloonState.DBG_Reset();
            GameSession.PlayerProgress.AirBalloonState.CompleteTutorial();
            WorldScreenUI.Reinitialize(GameSession);
        }

        [UIAction]
        public void AirBalloonReward()
        {
            GameSession.PlayerProgress.AirBalloonState.SetAsAvailable();
            GameSession.PlayerProgress.AirBalloonState.TryInit();
            GameSession.PlayerProgress.AirBalloonState.OnWin();
            GameSession.PlayerProgress.AirBalloonState.OpenWindow();
            HideWindow();
        }

        public override void OnPanelUpdate()
        {
            base.OnPanelUpdate();
            // Holding A and pressing R in the same frame runs SetAirBalloonAvailable. The view's
            // Update polls this for every panel each frame, hidden or not.
            if (Input.GetKey(KeyCode.A))
            {
                if (Input.GetKeyDown(KeyCode.R))
                {
                    SetAirBalloonAvailable();
                }
            }
        }
    }
}
