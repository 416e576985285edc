/*
 * Holds an ordered reward list; TotalPoints is the Points of the last entry, so an empty list
 * throws.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using LoadableContent.Core;


namespace LoadableContent.Cryptex
{
    public class CryptexConfig : LCConfig
    {
        public List<RewardConfig> Rewards;
        
        public int TotalPoints => Rewards[Rewards.Count - 1].Points;
    }
}
