/*
 * Starts a story by switching the session FSM to a LevelLoaderState. That state uses the story's
 * loading UI path and the "StoriesScene" scene, and holds a StoriesGameState built from the model.
 */
using Events.UIEvents;
using Events.UIEvents.Stories;

namespace EventHandlers.Stories
{
    public class LoadStoriesHandler : EventHandler<LoadStoriesEvent>
    {
        public override void Handle(GameSession gameSession, LoadStoriesEvent e)
        {
            StoriesGameState storiesGameState = new StoriesGameState(gameSession, e.Model);
            LevelLoaderState state = new LevelLoaderState(
                e.Model.GetLoadingUIPath(), gameSession, storiesGameState, "StoriesScene", true, true);
            gameSession.FSM.SetState(state);
        }
    }
}
