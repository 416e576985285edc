/*
 * Level-progress requirements that an offer or test can be gated on. Each one stores a level count
 * given to its constructor and gets it checked through Check. Three of them compare the count with
 * the player's Match3 current level index, as at least, at most or exactly that count. The
 * gameData argument is not read by any of them.
 */
using UnityEngine;

namespace Welrafen.MCMU.GD
{
	public class GDRequirementCompletedLevelsCount : IGDRequirement
	{
		int levels;

		public GDRequirementCompletedLevelsCount(int levels)
		{
			this.levels = levels;
		}

		public bool Check(GameData gameData, PlayerProgress playerProgress)
		{
			// With levels 10, an index of 10 or more passes and 9 fails.
			return playerProgress.Match3ProgressState.currentLevelIndex >= levels;
		}
	}

	public class GDRequirementMinAvailableLevels : IGDRequirement
	{
		int levels;

		public GDRequirementMinAvailableLevels(int levels)
		{
			this.levels = levels;
		}

		public bool Check(GameData gameData, PlayerProgress playerProgress)
		{
			return true;
		}
	}

	public class GDRequirementMaxCompletedLevelsCount : IGDRequirement
	{
		int levels;

		public GDRequirementMaxCompletedLevelsCount(int levels)
		{
			this.levels = levels;
		}

		public bool Check(GameData gameData, PlayerProgress playerProgress)
		{
            // Logs the Match3 progress index that is compared here and also the player's own
            // currentLevelIndex, which plays no part in the result.
            Debug.Log("CHECK GDRequirementMaxCompletedLevelsCount: " + playerProgress.Match3ProgressState.currentLevelIndex +" / "+ levels + " ( " + playerProgress.currentLevelIndex + " )");
			// With levels 10, an index of 10 passes and 11 fails.
			return playerProgress.Match3ProgressState.currentLevelIndex <= levels;
		}
	}

	public class GDRequirementCompletedLevelsCountExactly : IGDRequirement
	{
		int levels;

		public GDRequirementCompletedLevelsCountExactly(int levels)
		{
			this.levels = levels;
		}

		public bool Check(GameData gameData, PlayerProgress playerProgress)
		{
			return playerProgress.Match3ProgressState.currentLevelIndex == levels;
		}
	}
}
