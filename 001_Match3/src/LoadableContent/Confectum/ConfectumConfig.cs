/*
 * Holds tier-indexed Confectum content (warning icons, rewards, tooltip settings) loaded with the
 * event config. RewardConfig turns its reward items into start boosters for a level.
 */
using System.Collections.Generic;
using System.Linq;
using Welrafen.MCMU.GD;
using LoadableContent.Core;
using UnityEngine;

namespace LoadableContent.Confectum
{
    public class ConfectumConfig : LCConfig
    {
        public List<Sprite> WarningIcons;
        public List<RewardConfig> Rewards;
        public List<Settings> Settings;
    }

    [System.Serializable]
    public class RewardConfig
    {
        public List<Reward> Items;

        public List<StartBooster> GetBoosters()
        {
            // Each reward item becomes one StartBooster created with true. An item type outside
            // the three mapped cases becomes StartBoosterType.None rather than being dropped, so
            // the list length always equals Items.Count.
            return Items.Select(item => new StartBooster(GetBooster(item.Item), true)).ToList();
        }
        
        private static StartBoosterType GetBooster(ItemType item)
        {
            return item switch
            {
                ItemType.bombAndCross => StartBoosterType.BombAndCross,
                ItemType.rainbow => StartBoosterType.Rainbow,
                ItemType.rainbowAndBlast => StartBoosterType.RainbowAndBlast,
                _ => StartBoosterType.None
            };
        }
    }

    [System.Serializable]
    public class Settings
    {
        public string TooltipKey;
        public int TooltipOffset;
    }
}
