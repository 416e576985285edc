/*
 * Reward and icon settings for the pouch, looked up by player level, tier index and pack index.
 * The reward list is read as a series of level thresholds: the entry for a level is the last one
 * whose Level is not above it. Each such entry nests tiers, each tier nests packs, and each pack
 * holds the reward items.
 */
using System;
using System.Collections.Generic;
using Welrafen.MCMU.GD;
using LoadableContent.Core;
using LoadableContent.Puzzle.Logic;
using UnityEngine;


namespace LoadableContent.MagicPouch
{
    public class MagicPouchConfig : LCConfig
    {
        public List<IconConfig> Icons;
        public List<RewardConfig> Rewards;

        public List<Reward> GetReward(int level, int tier, int pack)
        {
            // Returns null when no entry covers the level; tier and pack must be valid indexes.
            return GetRewardConfig(level)?.Tiers[tier].Packs[pack].Items;
        }
        
        /// <summary>
        /// Counts the packs of tier 0 only, which the model uses as the pack rotation size. The
        /// result is dereferenced directly, so a config must exist for the level.
        /// </summary>
        public int GetRewardAmount(int level)
        {
            return GetRewardConfig(level).Tiers[0].Packs.Count;
        }
        
        /// <summary>
        /// Assumes Rewards is sorted by ascending Level. Example: entries at levels 1, 20 and 50
        /// with level 35 pick the entry for 20, and the loop stops at 50. An empty list, or a level
        /// below the first entry, returns null.
        /// </summary>
        public RewardConfig GetRewardConfig(int level)
        {
            RewardConfig config = null;
            
            foreach (var t in Rewards)
            {
                if (t.Level > level)
                    break;
            
                config = t;
            }

            return config;
        }
    }

    [Serializable]
    public class IconConfig
    {
        public Sprite Icon;
        public Sprite Tier;
        public Sprite Image;
        public Sprite Shadow;
        public int TooltipOffset;
    }

    [Serializable]
    public class RewardConfig
    {
        public int Level;
        public List<Tier> Tiers;
    }

    [Serializable]
    public class Tier
    {
        public List<Pack> Packs;
    }

    [Serializable]
    public class Pack
    {
        public List<Reward> Items;
    }
}
