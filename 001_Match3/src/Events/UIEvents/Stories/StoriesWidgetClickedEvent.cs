/*
 * UI event with no data, signalling a click on the stories widget.
 */
using UnityEngine;

namespace Events.UIEvents.Stories
{
    public class StoriesWidgetClickedEvent : UIEventBase
    {
        public StoriesWidgetClickedEvent()
        {
        }
    }
}
