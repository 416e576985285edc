/*
 * Holds two expedition exit popups. ExitExpeditionUI leaves or stays in the expedition itself and
 * logs that choice on the model. ExpeditionsExitLevelUI leaves a match3 level by passing its exit
 * events to the air-balloon warning check, like the plain exit window, but plays its sound through
 * PlayButtonSound.
 */
using System.Collections.Generic;
using UI.Core.Popup;
using UI.ExitLevelUI;
using UnityEngine;

namespace UI.ExitLevelUI
{
    public class ExitExpeditionUI : ExpeditionsPopup
    {
        public void OnExitClick()
        {
            // Records the choice before Exit; this path does not close the popup itself.
            _model.TrackAction("EXIT_ACCEPT");
            _model.Exit();
        }
        
        [UIAction]
        public void OnNoClick()
        {
            _model.TrackAction("EXIT_CANCEL");
            Close();
            PlayCloseSound();
        }
    }

    public class ExpeditionsExitLevelUI : ExpeditionsExitMatch3UIBase
    {
        public void OnExitClick()
        {
            // Confirming plays the button sound and raises ExitLevelConfirmed, handed to the
            // warning check both as a container and as a callback that executes it.
            var extraExit = new Events.UIEvents.UIEventsContainer(new List<Events.UIEvents.UIEventBase>()
            {
                new Events.UIEvents.ActionEvent(PlayButtonSound),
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
            PlayButtonSound();
        }
    }
}
