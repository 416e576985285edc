namespace Events.UIEvents
{
    /// <summary>The number of messages in the player's inbox changed.</summary>
    public class MailCountChangedEvent : UIEventBase
    {
        public int Count { get; }

        public MailCountChangedEvent(int count)
        {
            Count = count;
        }
    }
}
