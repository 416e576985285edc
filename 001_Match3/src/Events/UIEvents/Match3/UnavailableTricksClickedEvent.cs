/*
 * A UI event carrying the template of a clicked, unavailable trick. The template is set once, in
 * the constructor.
 */
using Welrafen.MCMU.GD;

namespace Events.UIEvents.Match3
{
    public class UnavailableTricksClickedEvent : UIEventBase
    {
        public TrickTemplate TrickTemplate { get; private set; }

        public UnavailableTricksClickedEvent(TrickTemplate trickTemplate)
        {
            TrickTemplate = trickTemplate;
        }
    }
}
