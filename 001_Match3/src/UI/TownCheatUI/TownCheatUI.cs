/*
 * Debug screen for the town. Initialize gives the debug menu view the session, initializes it, and
 * starts with all of its parts hidden.
 */
using Events.UIEvents;
using JetBrains.Annotations;
using UI.Common.DebugMenu;
using UnityEngine;

namespace UI.TownCheatUI
{
    public class TownCheatUI : ScreenUIBase, IAlwaysVisibleUI
    {
        public DebugMenuView View;

        public override void Initialize()
        {
            base.Initialize();
            View.SetGameSession(GameSession);
            View.Initialize();
            View.HideAll();

        }
    }
}
