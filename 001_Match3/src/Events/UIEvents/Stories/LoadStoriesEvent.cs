/*
 * A request to start a story, handled by LoadStoriesHandler using its StoryModel.
 */
using LoadableContent.Story;

namespace Events.UIEvents.Stories
{
    public class LoadStoriesEvent : UIEventBase
    {
        public StoryModel Model { get; }
        
        public LoadStoriesEvent(StoryModel model)
        {
            Model = model;
        }
    }
}
