/*
 * Shows the stories reward window with the event's rewards and callback. It then calls
 * SetPhysicalClosable(false) on the window after it has been shown.
 */
using Events.UIEvents;
using UI.Stories;

namespace EventHandlers
{
    internal class OpenStoriesTownRewardHandler:EventHandler<OpenStoriesTownRewardEvent>
    {
        public override void Handle(GameSession gameSession, OpenStoriesTownRewardEvent e)
        {
            
            var ui = UiManager.GetOrCreateUi<StoriesRewardUI>(gameSession);
            ui.Initialize(e.rewards, e.callback).ShowWindow();
            ui.SetPhysicalClosable(false);

        }
    }
}
