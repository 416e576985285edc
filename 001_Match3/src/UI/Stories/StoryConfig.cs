/*
 * Story configuration that splits levels into maps of Fraction levels each, MapsCount maps in all.
 * It maps a level to its map index and first level, and lists each map's items and rewards.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using LoadableContent.Core;
using Stories;
using UnityEngine;
using Utils;

namespace UI.Stories
{
    public class StoryConfig : LCConfig
    {
        public StoryEntity StoryEntity;
        /// <summary>
        /// Number of levels per map. It is used as a divisor, so zero makes the map lookups throw.
        /// </summary>
        public int Fraction = 20;
        public int MapsCount = 3;
        
        public int SagaWinsCountToShowInfo = 6;

        public List<Map> Maps = new List<Map>();

        public string ItemRewardInjectionPath;
        
        /// <summary>
        /// With the defaults, 20 * 3 gives 60.
        /// </summary>
        public int LastLevel()
        {
            return Fraction * MapsCount;
        }

        /// <summary>
        /// Level 45 gives map index 2, and its first level is 2 * 20 + 1 = 41.
        /// </summary>
        public int GetFirstMapLevel(int level)
        {
            var mapIndex = GetMapIndex(level);
            return MapFirstLevel(mapIndex);
        }
        
        /// <summary>
        /// Map index 0 starts at level 1, and index 1 starts at level 21.
        /// </summary>
        public int MapFirstLevel(int mapIndex)
        {
            return mapIndex * Fraction + 1;
        }
        
        public Map GetMap(int levelIndex)
        {
            var mapIndex = GetMapIndex(levelIndex);
            return GetMapByIndex(mapIndex);
        }
        
        /// <summary>
        /// This indexes the Maps list directly, so an index past the list's end throws. Each call
        /// writes the index onto the shared map entry.
        /// </summary>
        public Map GetMapByIndex(int mapIndex)
        {
            var map = Maps[mapIndex];
            map.Index = mapIndex;
            return map;
        }

        public int GetMapIndex(int levelIndex)
        {
            return GetMapIndex(levelIndex, Fraction, MapsCount);
        }
        
        /// <summary>
        /// Integer division, then clamping into the range 0 to mapsCount - 1. With 20 and 3, level
        /// 45 gives 2, level 19 gives 0, and level 100 gives 5, clamped to 2. Negative levels clamp
        /// to 0.
        /// </summary>
        public static int GetMapIndex(int levelIndex, int fraction, int mapsCount)
        {
            return Mathf.Clamp(levelIndex / fraction, 0, mapsCount - 1);
        }

        /// <summary>
        /// Flattens the reward entries of every map in list order into one new list.
        /// </summary>
        public List<Map.MapReward> AllRewards()
        {
            return Maps.SelectMany(map => map.Rewards).ToList();
        }
        
        public List<Map.MapItem> AllItems()
        {
            return Maps.SelectMany(map => map.Items).ToList();
        }

        [Serializable]
        public class Map
        {
            public string Path;

            /// <summary>
            /// Not saved with the asset. It holds a value only after GetMapByIndex or GetMap has
            /// set it.
            /// </summary>
            [NonSerialized]
            public int Index;
            
            [Serializable]
            public class MapItem
            {
                public int Level;
                public string Id;
            }
            
            [Serializable]
            public class MapReward
            {
                public int Level;
                public List<Reward> Rewards;
            }

            public List<MapItem> Items = new List<MapItem>();
            public List<MapReward> Rewards = new List<MapReward>();
        }
    }
}
