/*
 * Debug actions for the fortune wheel. They edit the player's FortuneWheelState directly and save
 * it, or run the validate and mark-used commands through the command processor. Others exercise
 * the manager's scenario reassignment and day validation and log the outcome. The remaining ones
 * open the wheel, jackpot and tutorial windows through UI events or a direct call, then hide the
 * debug window.
 */
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.FortuneWheel;
using UI.FortuneWheelUI.States;
using UI.Widgets.FortuneWheel;
using UnityEngine;

namespace UI.Common.DebugMenu
{
    class FortuneWheelDebugPanel : DebugMenuPanel
    {
        [UIAction]
        public void SetAvailable()
        {
            // Stores zero as the last day; SetUnavailable stores the current time's ticks instead.
            GameSession.PlayerProgress.FortuneWheelState.LastDayInTicks = 0;
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        [UIAction]
        public void SetUnavailable()
        {
            GameSession.PlayerProgress.FortuneWheelState.LastDayInTicks = Utils.TimeMachine.Now().Ticks;
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        [UIAction]
        public void Use()
        {
            // The validate command runs before the wheel is marked used, and the state-change
            // event then announces the Active state to the UI.
            GameSession.CommandProcessor.Execute(new FortuneWheelValidateCommand());
            GameSession.CommandProcessor.Execute(new SetFortuneWheelUsedCommand());
            Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.Town.FortuneWheelStateChange(FortuneWheelStateEnum.Active));
        }

        [UIAction]
        public void AlwaysDifferentTest()
        {
            var lastValue = GameSession.PlayerProgress.FortuneWheelState.CurrentScenario;
            // Starts from the stored scenario and calls TryReasign 1000 times. It stops at the
            // first result that equals the previous one and logs that value; if no two consecutive
            // results match, it logs success.
            for (int i = 0; i < 1000; i++)
            {
                var newValue = FortuneWheelManager.TryReasign(GameSession.GameData, GameSession.PlayerProgress.FortuneWheelState);
                if (lastValue == newValue)
                {
                    Debug.LogFormat("AlwaysDifferentTest failed {0}", newValue);
                    return;
                }
                lastValue = newValue;
            }
            Debug.LogFormat("AlwaysDifferentTest success");
        }

        [UIAction]
        public void Validate()
        {
            var valid = FortuneWheelManager.ValidateCurrentDay(GameSession.PlayerProgress.FortuneWheelState);
            Debug.LogFormat("Is valid = {0}", valid);
        }

        [UIAction]
        public void Reset()
        {
            FortuneWheelManager.Reset(GameSession.PlayerProgress.FortuneWheelState);
            GameSession.PlayerProgress.SavePlayerProgress();
        }

        [UIAction]
        public void FortuneWheelUI()
        {
            // Opens the wheel window for the first template's id, then hides the debug window.
            Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.OpenFortuneWheelWindowEvent(0, GameSession.GameData.FortuneWheelTemplates[0].Id));
            HideWindow();
        }

        [UIAction]
        public void JackpotTest()
        {
            // Shows the jackpot window for the template whose Id is "test".
            Stopped.ShowJackpotWindow(GameSession.GameData.FortuneWheelTemplates.First(elementTemplate => elementTemplate.Id == "test"), GameSession);
            HideWindow();
        }
        

        [UIAction]
        public void FortuneWheelTutorialUI()
        {
            Events.UIEvents.UIEventManager.OnEvent(new Events.UIEvents.OpenFortuneWheelTutorialEvent());
            HideWindow();
        }
    }
}
