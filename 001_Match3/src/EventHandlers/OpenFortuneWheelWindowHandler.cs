/*
 * Opens the fortune wheel window, either plain or preset to a reward. It also records the wheel
 * tutorial state when the tutorial is active.
 */
using Welrafen.MCMU.Managers.FortuneWheel;
using Events.UIEvents;
using UI.FortuneWheelUI;

namespace EventHandlers
{
    class OpenFortuneWheelWindowHandler : EventHandler<OpenFortuneWheelWindowEvent>
    {
        public override void Handle(GameSession gameSession, OpenFortuneWheelWindowEvent e)
        {
            FortuneWheelUI fortuneWheelUI = UiManager.GetOrCreateUi<FortuneWheelUI>(gameSession);
            fortuneWheelUI.Show();

            // IsEmpty means there is no reward to preset. Otherwise the reward index and id are
            // passed on.
            if (e.IsEmpty)
            {
                fortuneWheelUI.Initialize().ShowWindow();
            }
            else
            {
                fortuneWheelUI.Initialize(e.RewardIndex, e.RewardId).ShowWindow();
            }

            // The tutorial state command runs only after the window has been shown.
            if (FortuneWheelManager.IsTutorialActive(gameSession))
            {
                gameSession.CommandProcessor.Execute(new SetFortuneWheelTutorialStateCommand(true));
            }
        }
    }
}
