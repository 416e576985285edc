using System;
using Weldavo.Core.Singleton;
using Town.Management;

namespace Welrafen.MCMU.PP
{
    /// <summary>
    /// Где игрок на карте уровней: общий индекс уровня, уровень в сюжетной части и в кругах повтора,
    /// мир в сюжете или в круге миров. Меняет его PlayerProgress.SetCurrentLevel / CompleteCurrentLevel.
    /// </summary>
    [Serializable]
    public class Match3ProgressState
    {
        public int currentLevelIndex;
        public int currentSagaLevelIndex;
        public int currentLoopIndex;
        public int currentLoopLevelIndex;
        public bool inWorldLoop;
        public int curSagaWorldIndex;
        public int curLoopWorldIndex;
        public int prevWorldIndex = -1;
        public int currentWorldsLoopLength = 1;

        public int CompletedLevelCount => currentLevelIndex;

        public void UpdateWorldsLoopLength()
        {
            currentWorldsLoopLength = SOSingleton<WorldsMapping>.Instance.GetLoopLength();
        }

        // запомнить мир, который покидаем
        public void UpdatePrevWorldIndex()
        {
            prevWorldIndex = inWorldLoop ? curLoopWorldIndex : curSagaWorldIndex;
        }
    }
}
