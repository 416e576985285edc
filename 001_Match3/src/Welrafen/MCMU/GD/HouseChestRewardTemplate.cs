/*
 * Chest rewards tied to a world number and a building number, both of which must be at least 1.
 */
using System.Collections.Generic;
using Welrafen.Helpers.JSON;
using Newtonsoft.Json;

namespace Welrafen.MCMU.GD
{
    public class HouseChestRewardTemplate : GameDataTemplateBase
    {
        public readonly int WorldNum;
        public readonly int BuildingNum;
        [JsonConverter(typeof(JsonCustomConverterRewards))]
        public readonly List<Reward> Rewards;

        public override void ValidateSelf()
        {
            ValidateIntInRange(WorldNum, 1, int.MaxValue);
            ValidateIntInRange(BuildingNum, 1, int.MaxValue);
            ValidateNotNull(Rewards);
        }

        public override void ValidateReferences(GameData gameData)
        {
            // This loop relies on ValidateSelf having rejected a null Rewards list. Each Item
            // reward must name an existing item.
            foreach (Reward reward in Rewards)
            {
                ValidateRewardIsValid(gameData,reward);
            }
        }
    }
}
