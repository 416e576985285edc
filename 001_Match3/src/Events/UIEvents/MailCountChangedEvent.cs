namespace Events.UIEvents
{
    /// The inbox now holds Count messages: the HUD's mail widget shows it.
    public class MailCountChangedEvent : UIEventBase
    {
        public readonly int Count;

        public MailCountChangedEvent(int count)
        {
            Count = count;
        }
    }
}
