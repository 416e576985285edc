/*
 * Opens the stories town tutorial window only when StoriesManager says it should, otherwise does
 * nothing; once shown, the window has physical closing turned off.
 */
using UI;
using UI.StoriesTownTutorialUI;

namespace EventHandlers
{
    internal class OpenStoriesTownTutorialHandler : EventHandler<Events.UIEvents.OpenStoriesTownTutorialEvent>
    {
        public override void Handle(GameSession gameSession, Events.UIEvents.OpenStoriesTownTutorialEvent e)
        {
            if (!gameSession.StoriesManager.ShouldOpenTownTutorial())
                return;
            var ui = UiManager.GetOrCreateUi<StoriesTownTutorialUI>(gameSession);
            ui.Initialize().ShowWindow();
            ui.SetPhysicalClosable(false);
        }
    }
}
