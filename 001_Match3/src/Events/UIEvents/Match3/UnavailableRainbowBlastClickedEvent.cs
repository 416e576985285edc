/*
 * A UI event carrying the expedition model when an unavailable rainbow blast is clicked.
 */
using LoadableContent.Expeditions;

namespace Events.UIEvents.Match3
{
    public class UnavailableRainbowBlastClickedEvent : UIEventBase
    {
        public ExpeditionModel Model;

        public UnavailableRainbowBlastClickedEvent(ExpeditionModel model)
        {
            Model = model;
        }
    }
}
