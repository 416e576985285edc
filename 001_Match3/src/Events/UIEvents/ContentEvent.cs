using LoadableContent.Core;

namespace Events.UIEvents
{
    // A loadable content's model was loaded, started or finished ("ContentEvent.LOADED" / ".START" / ".FINISH").
    public class ContentEvent : UIEventBase
    {
        public readonly string Type;
        public readonly LCModel Model;

        public ContentEvent(string type, LCModel model)
        {
            Type = type;
            Model = model;
        }
    }
}
