using System;
using System.Collections.Generic;
using Match3;

// статистика одной партии матч-3: результат, уничтоженные фишки по цветам, созданные бонусы по типам
public class Match3GameStatistics : IDisposable
{
    public class ElementStatistics
    {
        private readonly Dictionary<ChipColor, int> _colorDestroyed = new Dictionary<ChipColor, int>();
        private readonly Dictionary<BonusType, int> _bonusCreated = new Dictionary<BonusType, int>();

        public int GetColorDestroyedCount(ChipColor color)
        {
            return _colorDestroyed.TryGetValue(color, out int count) ? count : 0;
        }

        public int GetBonusCreatedCount(BonusType bonusType)
        {
            return _bonusCreated.TryGetValue(bonusType, out int count) ? count : 0;
        }

        public void OnColorDestroyed(ChipColor color)
        {
            _colorDestroyed[color] = GetColorDestroyedCount(color) + 1;
        }

        public void OnBonusCreated(BonusType bonusType)
        {
            _bonusCreated[bonusType] = GetBonusCreatedCount(bonusType) + 1;
        }
    }

    public readonly int LevelIndex;
    public readonly uint Seed;
    public Match3GameResult GameResultState = Match3GameResult.GameOn;
    public readonly ElementStatistics GameElementStatistics = new ElementStatistics();

    public Match3GameStatistics(int levelIndex, uint seed)
    {
        LevelIndex = levelIndex;
        Seed = seed;
        Match3EventManager.OnEventAction += OnMatch3Event;
    }

    private void OnMatch3Event(Match3EventBase e)
    {
        switch (e)
        {
            case Match3Event_OnColorChipModelDestroyed destroyed:
                GameElementStatistics.OnColorDestroyed(destroyed.ChipModel.GetColor());
                break;
            case Match3Event_OnChipBonusCreated created:
                GameElementStatistics.OnBonusCreated(created.ChipModel.GetBonusType());
                break;
        }
    }

    public void Dispose()
    {
        Match3EventManager.OnEventAction -= OnMatch3Event;
    }
}
