using LoadableContent.Expeditions;

namespace Events.UIEvents
{
    public class OpenTechnicsLibraryWindowEvent : UIEventBase
    {
        public readonly ExpeditionModel ExpeditionModel;

        public OpenTechnicsLibraryWindowEvent(ExpeditionModel expeditionModel)
        {
            ExpeditionModel = expeditionModel;
        }
    }
}
