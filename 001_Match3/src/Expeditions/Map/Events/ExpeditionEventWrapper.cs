using Events.UIEvents;

namespace Expeditions.Map.Events
{
    /// <summary>Carries an expedition event over the UI event bus.</summary>
    public class ExpeditionEventWrapper : UIEventBase
    {
        public readonly ExpeditionEvent ExpeditionEvent;

        public ExpeditionEventWrapper(ExpeditionEvent expeditionEvent)
        {
            ExpeditionEvent = expeditionEvent;
        }
    }
}
