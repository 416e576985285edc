/*
 * A rating window with two actions, one for ratings one to four and one for five. Each action only
 * plays the button sound of the session FSM's current state.
 */
namespace UI.RateAppUI
{
    using Weldavo.Core;
    using Weldavo.Core.ComponentProxy.Common.Text;
    using Weldavo.Core.Extensions;
    using Welrafen.Analytics;
    using Welrafen.MCMU.GD;
    using UI;
    using UI.Components;
    using UI.Components.Module;
    using UI.ExitLevelUI;
    using UI.SafeArea;
    using UnityEngine;

    public class RateAppUI : WindowUIBase
    {
        [UIAction]
        public void RateAs1To4()
        {
            this.GameSession.FSM.State.PlayButtonSound();
        }
        
        [UIAction]
        public void RateAs5()
        {
            this.GameSession.FSM.State.PlayButtonSound();
        }
    }
}
