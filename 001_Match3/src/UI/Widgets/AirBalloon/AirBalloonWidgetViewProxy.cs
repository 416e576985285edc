/*
 * Component proxy for AirBalloonWidgetView, used by the widget's normal and premium view slots.
 */
using Weldavo.Core.ComponentProxy;

namespace UI.Widgets.AirBalloon
{
    public class AirBalloonWidgetViewProxy : ComponentProxy<AirBalloonWidgetView>
    {
    }
}
