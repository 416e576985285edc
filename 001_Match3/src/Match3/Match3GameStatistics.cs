using System.Collections.Generic;

namespace Match3
{
    /*
     * Статистика одной партии: уровень, зерно, итог и счётчики элементов поля
     * (созданные бонусы и уничтоженные цветные фишки - по ним считаются очки турнира).
     * Слушает события поля, пока не вызван Dispose().
     */
    public class Match3GameStatistics
    {
        public readonly int LevelIndex;
        public readonly uint Seed;
        public Match3GameResult GameResultState = Match3GameResult.GameOn;
        public readonly GameElementStatistics GameElementStatistics = new GameElementStatistics();

        public Match3GameStatistics(int levelIndex, uint seed)
        {
            LevelIndex = levelIndex;
            Seed = seed;
            Match3EventManager.OnEventAction += OnMatch3Event;
        }

        public void Dispose()
        {
            Match3EventManager.OnEventAction -= OnMatch3Event;
        }

        private void OnMatch3Event(Match3EventBase ev)
        {
            if (ev is Match3Event_OnChipBonusCreated created)
                GameElementStatistics.OnBonusCreated(created.ChipModel.GetBonusType());
            else if (ev is Match3Event_OnColorChipModelDestroyed destroyed && destroyed.ChipModel != null)
                GameElementStatistics.OnColorDestroyed(destroyed.ChipModel.GetColor());
        }
    }

    public class GameElementStatistics
    {
        private readonly Dictionary<BonusType, int> _bonusesCreated = new Dictionary<BonusType, int>();
        private readonly Dictionary<ChipColor, int> _colorsDestroyed = new Dictionary<ChipColor, int>();

        public void OnBonusCreated(BonusType bonusType)
        {
            _bonusesCreated.TryGetValue(bonusType, out var count);
            _bonusesCreated[bonusType] = count + 1;
        }

        public void OnColorDestroyed(ChipColor color)
        {
            _colorsDestroyed.TryGetValue(color, out var count);
            _colorsDestroyed[color] = count + 1;
        }

        public int GetBonusCreatedCount(BonusType bonusType)
        {
            return _bonusesCreated.TryGetValue(bonusType, out var count) ? count : 0;
        }

        public int GetColorDestroyedCount(ChipColor color)
        {
            return _colorsDestroyed.TryGetValue(color, out var count) ? count : 0;
        }
    }
}
