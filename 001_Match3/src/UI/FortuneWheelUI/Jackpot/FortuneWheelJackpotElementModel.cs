/*
 * Data for one jackpot tile: the atlas icon, the count text, and the reward type and id used to
 * find where the tile flies.
 */
using Welrafen.MCMU.GD;

namespace UI.FortuneWheelUI.Jackpot
{
    public class FortuneWheelJackpotElementModel
    {
        public string Icon;
        public string Text;
        public RewardType RewardType;
        public string RewardId;
    }
}
