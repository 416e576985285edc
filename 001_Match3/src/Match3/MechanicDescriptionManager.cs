/*
 * Looks up a mechanic identifier string by level index in a static table of 20 entries, so callers
 * can tell which levels introduce a mechanic.
 */
using System.Collections.Generic;

namespace Match3
{
    public static class MechanicDescriptionManager
    {
        private static readonly Dictionary<int, string> Map = new Dictionary<int, string>()
        {
            {5 , "ice"},
            {6 , "chocolate"},
            {10 , "lower_ingredient"},
            {13 , "rainbow_rainbow"},
            {15 , "knot"},
            {20 , "cookie"},
            {25 , "honey_cat"},
            {30 , "frozen_candy"},
            {40 , "flowerbed"},
            {50 , "destructible_wall"},
            {60 , "jam"},
            {70 , "elevator"},
            {80 , "add_moves"},
            {90 , "licorice"},
            {110 , "firefly"},
            {140 , "rock"},
            {170 , "icecream"},
            {220 , "cover"},
            {270 , "bird"},
            {290 , "portals"}
        };
            
        public static bool Contains(int levelIndex) => Map.ContainsKey(levelIndex);
        /// <summary>
        /// Throws KeyNotFoundException for indices not in the table, so callers must check Contains
        /// first, for example 5 gives "ice" but 4 is absent.
        /// </summary>
        public static string Get(int levelIndex) => Map[levelIndex];

    }
}
