using System;

namespace Events.UIEvents.Town
{
    /// Asks the town to open its next building; OnOpened gets the building's id once it stands opened.
    public class OpenBuildingEvent : UIEventBase
    {
        public readonly Action<string> OnOpened;

        public OpenBuildingEvent(Action<string> onOpened)
        {
            OnOpened = onOpened;
        }
    }
}
