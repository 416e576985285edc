namespace Events.UIEvents
{
    // The manifest was updated ("ManifestEvent.UPDATE") or is asked to refresh ("ManifestEvent.REFRESH").
    public class ManifestEvent : UIEventBase
    {
        public readonly string Type;

        public ManifestEvent(string type)
        {
            Type = type;
        }
    }
}
