using LoadableContent.Expeditions;

namespace Match3
{
    /// <summary> Держит контекст уровня, который сейчас выбирают или играют; создаёт его по виду игры </summary>
    public class Match3ContextKeeper
    {
        private readonly GameSession _session;

        public Match3ContextBase Current { get; private set; }

        public bool Exists => Current != null;

        public Match3ContextKeeper(GameSession session)
        {
            _session = session;
        }

        public Match3ContextBase CreateContext(Match3ContextType type)
        {
            switch (type)
            {
                case Match3ContextType.AirBalloon:
                    return CreateContext(_session.Match3LevelsProvider.GetLevel(_session.PlayerProgress.AirBalloonState.GetSelectedLevel()) as Match3LevelStructure, type);
                case Match3ContextType.Expeditions:
                    ExpeditionModel model = _session.ContentManager.GetModel<ExpeditionModel>();
                    var level = model.Match3LevelsProvider.GetLevel(model.ExpeditionData.LevelsComplete) as Match3LevelStructure;
                    return Current = new Match3ContextExpeditions(_session, level, model);
                case Match3ContextType.Story:
                    var story = _session.ContentManager.GetModel<LoadableContent.Story.StoryModel>();
                    return CreateContext(story.Match3LevelsProvider.GetLevel(story.StoryData.levelsComplete) as Match3LevelStructure, type);
                default:
                    return CreateContext(_session.Match3LevelsProvider.GetLevel(_session.PlayerProgress.Match3ProgressState) as Match3LevelStructure, type);
            }
        }

        public Match3ContextBase CreateContext(Match3LevelStructure level, Match3ContextType type)
        {
            return Current = new Match3ContextBase(_session, level, type);
        }

        public void ClearContext()
        {
            Current = null;
        }
    }
}
