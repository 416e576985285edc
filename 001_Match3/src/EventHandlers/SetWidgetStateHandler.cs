/*
 * Finds the town main UI's widget for the event's widget type and passes it the event's boolean
 * state.
 */
using Events.UIEvents.Town;
using UI.TownMainUI;

namespace EventHandlers
{
    internal class SetWidgetStateHandler : EventHandler<SetWidgetState>
    {
        public override void Handle(GameSession gameSession, SetWidgetState e)
        {
            var townUI = UiManager.GetUI<TownMainUI>();
            var widget = townUI.GetWidget(e.Type);
            widget.SetState(e.State);
        }
    }
}
