using Expeditions.Managers;

namespace Events.UIEvents
{
    public class OpenExpeditionsSettingsWindowEvent : UIEventBase
    {
        public readonly ExpeditionSession ExpeditionSession;

        public OpenExpeditionsSettingsWindowEvent(ExpeditionSession expeditionSession)
        {
            ExpeditionSession = expeditionSession;
        }
    }
}
