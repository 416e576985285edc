namespace Events.UIEvents
{
    /// The play button of the select-level window was pressed (the tutorials over it move on).
    public class SelectLevelPlayButtonClicked : UIEventBase
    {
    }
}
