/*
 * Offer eligibility rules: each subclass answers a yes or no check for one offer id from game data
 * and player progress.
 */
using System.Linq;
using Welrafen.MCMU.GD;

namespace Welrafen.MCMU.Managers.OfferManager
{
	public abstract class OfferRequirementBase
	{
	    public abstract bool Check(GameData gameData, PlayerProgress playerProgress, string offerId);
	}

    public class OfferRequirementFirstTime : OfferRequirementBase
    {
        /// <summary>
        /// Passes only while no entry in OffersState.Offers has this id, so it fails whenever
        /// SpawnNewOfferPackCommand has added a state with that id.
        /// </summary>
        public override bool Check(GameData gameData, PlayerProgress playerProgress, string offerId)
        {
            if (playerProgress.OffersState.Offers.Any(o => o.Id == offerId))
            {
                return false;
            }

            return true;
        }
    }

    public class OfferRequirementCompletedLevelsCount : OfferRequirementBase
    {
        private int _levels;

        public OfferRequirementCompletedLevelsCount(int levels)
        {
            _levels = levels;
        }

        public override bool Check(GameData gameData, PlayerProgress playerProgress, string offerId)
        {
            // Inclusive: with _levels 10, index 10 passes and 9 fails.
            return playerProgress.currentLevelIndex >= _levels;
        }
    }

    public class OfferRequirementMinAvailableLevels : OfferRequirementBase
    {
        private int _levels;

        public OfferRequirementMinAvailableLevels(int levels)
        {
            _levels = levels;
        }

        public override bool Check(GameData gameData, PlayerProgress playerProgress, string offerId)
        {
            // Counts levels still ahead: last index 50, current 45 and _levels 5 give 5 >= 5,
            // which passes.
            return Town.Management.WorldsMapping.I.GetLastAvailableLevelIndex() - playerProgress.currentLevelIndex >= _levels;
        }
    }
}
