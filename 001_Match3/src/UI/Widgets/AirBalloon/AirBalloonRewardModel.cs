/*
 * Holds one balloon reward as a plain data object: its reward type, an id, and the icon id that
 * the reward view uses to find its sprite.
 */
using Welrafen.MCMU.GD;

namespace UI.Widgets.AirBalloon
{
    public class AirBalloonRewardModel
    {
        public RewardType Type;
        public string Id;
        public string IconId;

        public AirBalloonRewardModel(RewardType type, string id, string iconId)
        {
            Type = type;
            Id = id;
            IconId = iconId;
        }
    }
}
