using LoadableContent.Expeditions;

namespace Events.UIEvents
{
    public class OpenExitExpeditionsPopupEvent : UIEventBase
    {
        public readonly ExpeditionModel Model;

        public OpenExitExpeditionsPopupEvent(ExpeditionModel model)
        {
            Model = model;
        }
    }
}
