/*
 * Town view behavior that rebuilds the world model for the player's current level. It maps the
 * level index to a building index with argument 10, builds a model from the view system's current
 * state, and passes that model back to the view system.
 */
using Weldavo.Core.Singleton;
using Town.Management;
using Town.Views;

namespace Town
{
    public class CurrentLevelView : TownViewBehavior
    {
        private readonly GameSession _gameSession;

        public CurrentLevelView(GameSession gameSession)
        {
            _gameSession = gameSession;
        }

        public override void Set(TownViewSystem viewSystem)
        {
            var level = _gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;
            WorldModelBuilder builder = new WorldModelBuilder(viewSystem.GetCurrent());
            int worldIndex = WorldsMapping.I.GetBuldingIndex(level, 10);
            WorldModel model = builder.Build(worldIndex);
            viewSystem.UpdateView(model);
        }
    }
}
