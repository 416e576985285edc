/*
 * Names a town widget type and the boolean state that the handler applies to that widget.
 */
using UI.TownMainUI;

namespace Events.UIEvents.Town
{
    public class SetWidgetState : UIEventBase
    {
        public UI.TownMainUI.WidgetType Type;
        public bool State;

        public SetWidgetState(UI.TownMainUI.WidgetType type, bool state)
        {
            Type = type;
            State = state;
        }
    }
}
