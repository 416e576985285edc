/*
 * A data-free request to open the first town tutorial window.
 */
namespace Events.UIEvents.Town
{
    public class OpenTownTutorial1Event : UIEventBase
    {
    }
}
