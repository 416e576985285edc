using LoadableContent.Expeditions;

namespace Events.UIEvents
{
    public class OpenLoginFacebookWindowEvent : UIEventBase
    {
        public readonly ExpeditionModel Model;

        public OpenLoginFacebookWindowEvent(ExpeditionModel model)
        {
            Model = model;
        }
    }
}
