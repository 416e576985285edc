/*
 * True when the current level index is past WorldsMapping's last available level index; an equal
 * index counts as in range.
 */
using Weldavo.Core.Singleton;
using Town.Management;

namespace Utils
{
    public static class LevelsHelper
    {
        public static bool IsCurrentLevelOutOfRange(GameSession gameSession)
        {
            return gameSession.PlayerProgress.currentLevelIndex >
                   WorldsMapping.I.GetLastAvailableLevelIndex();
        }
    }
}
