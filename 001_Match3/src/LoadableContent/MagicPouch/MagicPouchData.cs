/*
 * Saved progress for one pouch: the current tier, the pack index, rewards won but not yet taken,
 * and whether the info popup still opens by itself.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using DistributionData = Welrafen.MCMU.Managers.Manifest.Entries.DistributionData;
using LoadableContent.Puzzle.Logic;

namespace LoadableContent.MagicPouch
{
    public class MagicPouchData : LCData
    {
        public const int MIN_TIER = 2;
        
        public int Tier;
        public int Pack;
        public List<Reward> Rewards;
        public bool Autoshow = true;

        public MagicPouchData(string id, DistributionData distribution = null) : base(id, distribution)
        {
        }

        /// <summary>
        /// Lower tiers are better here; tiers 0, 1 and 2 count as available.
        /// </summary>
        public bool IsAvailable => Tier <= MIN_TIER;

        public void Win(List<Reward> rewards)
        {
            Rewards = rewards;
        }

        public void Inc()
        {
            // Inc lowers Tier and Dec raises it, so Inc moves toward the available range.
            Tier--;
        }

        public void Dec()
        {
            Tier++;
        }

        public void Reset(int packs)
        {
            Tier = 0;
            // Moves to the next pack and wraps around: Pack 2 with packs 3 gives 0. A packs value
            // of zero throws DivideByZeroException.
            Pack = (Pack + 1) % packs;
            Rewards = null;
        }
    }
}
