/*
 * Shows the fortune wheel tutorial, but only while the fortune wheel is available for the player's
 * progress.
 */
using Welrafen.MCMU.Managers.FortuneWheel;
using Events.UIEvents;
using UI.FortuneWheelTutorialUI;

namespace EventHandlers
{
    class OpenFortuneWheelTutorialHandler : EventHandler<OpenFortuneWheelTutorialEvent>
    {
        public override void Handle(GameSession gameSession, OpenFortuneWheelTutorialEvent e)
        {
            if (!FortuneWheelManager.IsAvailable(gameSession.PlayerProgress.FortuneWheelState))
                return;
            FortuneWheelTutorialUI tutorialUI = UiManager.GetOrCreateUi<FortuneWheelTutorialUI>(gameSession);
            tutorialUI.Initialize().ShowWindow();
            // After showing, this turns off closing through SetPhysicalClosable, so the tutorial
            // cannot be dismissed that way.
            tutorialUI.SetPhysicalClosable(false);
        }
    }
}
