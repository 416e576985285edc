/*
 * Asks whether to leave the current match3 level. Yes hands the exit events to the air-balloon
 * warning check and closes; No just closes with a click sound.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.ExitLevelUI
{
    public class ExitLevelUI : ExitMatch3UIBase
    {
        public void OnExitClick()
        {
            // Bundles the click sound with ExitLevelConfirmed. The warning check gets this
            // container twice, once as is and once as a callback that executes it, plus a
            // container that closes this window.
            var extraExit = new Events.UIEvents.UIEventsContainer(new List<Events.UIEvents.UIEventBase>()
            {
                new Events.UIEvents.PlaySound(AudioClipName.button_click),
                new Events.UIEvents.Match3.ExitLevelConfirmed(),
            });
            
            Match3.M3Core.Instance.TryShowAirBalloonWarning(GameSession,
                new Events.UIEvents.UIEventsContainer(
                    new Events.UIEvents.ActionEvent(Close)),
                extraExit, () => extraExit.Execute());
            
            Close();
        }
        
        [UIAction]
        public void OnNoClick()
        {
            Close();
            GameSession.FSM.State.PlayButtonSound();
        }
    }
}
