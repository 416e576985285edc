/*
 * Two UI event types with no payload, and a loading screen class with no members of its own.
 */
using Events.UIEvents;

namespace UI.Stories.LoadingUI
{
    class StoriesItemFlyComplete : UIEventBase
    {
    }
    
    class StoriesItemClicked : UIEventBase
    {
    }

    
    public class StoriesLoadingUI : ScreenUIBase
    {
    }
}
