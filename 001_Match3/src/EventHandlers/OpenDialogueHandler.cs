/*
 * Gets or creates the dialogues window, initializes it with the event's dialogue container and
 * callback, and shows it.
 */
using Events.UIEvents.Town;
using UI.DialoguesUI;

namespace EventHandlers
{
    class OpenDialogueHandler : EventHandler<OpenDialogueEvent>
    {
        public override void Handle(GameSession gameSession, OpenDialogueEvent e)
        {
            UiManager.GetOrCreateUi<DialoguesUI>(gameSession).Initialize(e.DialogueContainer, e.Callback).ShowWindow();
        }
    }
}
