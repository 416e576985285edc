/*
 * Carries the fortune wheel state into FortuneWheelWidget.Initialize, which casts the injection to
 * this type and reads State. The base is tagged with the FortuneWheel widget type.
 */
using UI.Common;
using UI.Components.Module;
using UI.TownMainUI;
using UI.Widgets.FortuneWheel;

namespace UI.Widgets
{
    public class FortuneWheelWidgetInjection : ModuleInjection
    {
        public readonly FortuneWheelStateEnum State;

        public FortuneWheelWidgetInjection(FortuneWheelStateEnum state, string path, string rootID, string instanceID)
            : base(path, rootID, instanceID, WidgetType.FortuneWheel)
        {
            State = state;
        }
    }
}
