using LoadableContent.Expeditions;

namespace Events.UIEvents
{
    public class OpenMailWindowEvent : UIEventBase
    {
        public readonly ExpeditionModel Model;

        public OpenMailWindowEvent(ExpeditionModel model)
        {
            Model = model;
        }
    }
}
