/*
 * Data-free UI event handled by OpenStoriesTownTutorialHandler.
 */
namespace Events.UIEvents
{
    public class OpenStoriesTownTutorialEvent : UIEventBase
    {
        public OpenStoriesTownTutorialEvent()
        {
        }
    }
}
