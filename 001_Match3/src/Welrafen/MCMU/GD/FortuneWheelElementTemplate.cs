/*
 * Fortune wheel slot holding its rewards, which a custom JSON converter parses; no validation is
 * done.
 */
using System.Collections.Generic;
using Welrafen.Helpers.JSON;
using Newtonsoft.Json;

namespace Welrafen.MCMU.GD
{
    public class FortuneWheelElementTemplate : GameDataTemplateBase
    {
        [JsonConverter(typeof(JsonCustomConverterRewards))]
        public readonly List<Reward> Rewards = new List<Reward>();

        /// <summary>
        /// A slot counts as a jackpot only when it holds two or more rewards; one reward or none
        /// does not.
        /// </summary>
        public bool IsJackpot()
        {
            return Rewards.Count > 1;
        }

        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }

        public override string ToString()
        {
            return $"FortuneWheelElementTemplate: Id: {Id} rewards: {Rewards.Count}";
        }
    }
}
