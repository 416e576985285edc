/*
 * Debug buttons that raise UI events and then hide the debug menu. One opens the rate-app
 * dialogue. The other opens the level-select window with a newly created Saga match-3 context and
 * no start boosters.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.EC.Components.Common;
using Welrafen.Helpers.JSON;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Events.UIEvents.Town;
using UI.Common.Timer;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Object = System.Object;

namespace UI.Common.DebugMenu
{
    class CommonUIDebugPanel : DebugMenuPanel
    {
        [UIAction]
        public void RateAppDialogueUI()
        {
            UIEventManager.OnEvent(new OpenRateAppDialogueEvent(false, null));
            HideWindow();
        }

        [UIAction]
        public void OpenChestReward()
        {
            Match3.Match3ContextBase context = GameSession.Match3ContextKeeper.CreateContext(Match3.Match3ContextType.Saga);
            UIEventManager.OnEvent(new OpenSelectLevelEvent(false, context, StartBoosterType.None, true, StartBoosterType.None));

            HideWindow();
        }
    }
}
