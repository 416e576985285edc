/*
 * Base for debug panels. It offers session-bound helpers that reload the town scene through the
 * state machine (skipped when BlockReload is set) and hide the whole cheat menu. It also has empty
 * Initialize and per-frame hooks for the view to call.
 */
using UI.TownCheatUI;
using UnityEngine;

namespace UI.Common.DebugMenu
{
    public class DebugMenuPanel : UiBase
    {
        protected bool BlockReload = false;
        
        protected void ReloadTownScene()
        {
            if (BlockReload) return;
            GameSession.FSM.SetState(new LevelLoaderState(GameSession, new TownSupreme(GameSession), "TownScene", false, true));
        }

        protected void HideWindow()
        {
            TownCheatUI.TownCheatUI ui = UiManager.GetOrCreateUi<TownCheatUI.TownCheatUI>(GameSession);
            ui.View.HideAll();
        }

        public virtual void Initialize()
        {
        }

        public virtual void OnPanelUpdate()
        {
        }
    }
}
