namespace Events.UIEvents
{
    /// <summary>The application started, paused, resumed or quit: Type is "ApplicationEvent.Start", ".Pause", ".Resume" or ".Quit".</summary>
    public class ApplicationEvent : UIEventBase
    {
        public string Type { get; }

        public ApplicationEvent(string type)
        {
            Type = type;
        }
    }
}
