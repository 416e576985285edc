using System.Collections.Generic;
using LoadableContent.Core;

namespace GameEvents.Puzzle.Logic
{
    // The puzzle event's settings: the points a player starts with, what a part costs and the reward packs in order.
    public class PuzzleConfig : LCConfig
    {
        public int InitPointsCount;
        public int PriceMultiplier;
        public List<RewardsPack> Reward = new List<RewardsPack>();
    }
}
