/*
 * Gets or creates the first town tutorial window, initializes it without arguments and shows it.
 */
using Events.UIEvents.Town;
using UI.TownTutorial1UI;

namespace EventHandlers
{
    class OpenTownTutorial1Handler : EventHandler<OpenTownTutorial1Event>
    {
        public override void Handle(GameSession gameSession, OpenTownTutorial1Event e)
        {
            UiManager.GetOrCreateUi<TownTutorial1UI>(gameSession).Initialize().ShowWindow();
        }
    }
}
