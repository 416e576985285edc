/*
 * Per-player match-3 data: the next level index and the last failed level, where -1 means none.
 */
namespace Welrafen.MCMU.PP
{
    public class Match3LevelsState
    {
        public int NextLevel = 0;
    }

    [System.Serializable]
    public class Match3Statistics
    {
        public LevelFails LevelFails = new LevelFails();
    }

    [System.Serializable]
    public class LevelFails
    {
        public int LastFailedLevel = -1;
        
        /// <summary>
        /// With LastFailedLevel 4, indexes 4 and 5 return true and index 6 returns false.
        /// </summary>
        public bool IsPreviosOrCurrentLevelFailed(int index)
        {
            if (LastFailedLevel == -1) return false;

            if (LastFailedLevel == index) return true;
            
            var previous = index - 1;
            if (previous < 0) return false;

            return previous == LastFailedLevel;
        }

        public void SetLevelFailed(int levelIndex)
        {
            // Overwrites any earlier value, so only the latest failure is kept.
            LastFailedLevel = levelIndex;
        }
    }
}
