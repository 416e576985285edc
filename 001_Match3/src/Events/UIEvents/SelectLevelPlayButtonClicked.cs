namespace Events.UIEvents
{
    // The play button of a level selection window was clicked.
    public class SelectLevelPlayButtonClicked : UIEventBase
    {
    }
}
