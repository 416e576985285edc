/*
 * A UI event pairing a widget with a string type, such as CLICKED.
 */
using UI.Widgets;

namespace Events.UIEvents.Town
{
    public class WidgetEvent : UIEventBase
    {
        /// <summary>
        /// The Type value used for widget clicks.
        /// </summary>
        public const string CLICKED = "WidgetEvent.CLICKED";
        
        /// <summary>
        /// -> <see cref="WidgetEvent.CLICKED"/>
        /// </summary>
        public string Type { get; }

        public Widget Widget { get; }

        public WidgetEvent(string type, Widget widget)
        {
            Type = type;
            Widget = widget;
        }
    }
}
