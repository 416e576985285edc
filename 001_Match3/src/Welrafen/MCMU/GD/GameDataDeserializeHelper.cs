/*
 * Parses compact text fields of game data into rewards, reward packs, prices and offer
 * requirements. Lists are newline-separated with one entry per line, reward packs are
 * comma-separated groups of such lists, and each entry splits on '=' into its parts. Requirements
 * use a type name, then ':', then ';'-separated key=value pairs. Null or empty text yields an
 * empty list, while a malformed entry throws and aborts the whole list it belongs to.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Collections;

namespace Welrafen.MCMU.GD
{
    public static class GameDataDeserializeHelper
    {
        /// <summary>
        /// Expects type=id=count; for example "Item=Item_Coin=5" gives Reward(Item, "Item_Coin",
        /// 5). The type name is matched ignoring case, and an unknown name makes Enum.Parse throw
        /// ArgumentException. Fewer than three parts throws IndexOutOfRangeException, and extra
        /// parts are ignored.
        /// </summary>
        public static Reward DeserializeReward(string text)
        {
            string[] rewardParams = text.Split('=');
            
            RewardType type = (RewardType)Enum.Parse(typeof(RewardType), rewardParams[0], true);
            string id = rewardParams[1];
            int count = int.Parse(rewardParams[2]);
            
            return new Reward(type, id, count);
        }

        /// <summary>
        /// Each line becomes one reward, in the order the lines appear.
        /// </summary>
        public static List<Reward> DeserializeToListReward(string text)
        {
            List<Reward> result = new List<Reward>();

            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            
            string[] rewards = CommonUtils.Split(text, "\n");
            
            foreach (string rewardText in rewards)
            {
                Reward reward = DeserializeReward(rewardText);
                
                result.Add(reward);
            }

            return result;
        }

        /// <summary>
        /// Commas split the packs first, then newlines split each pack. So
        /// "Item=A=1\nItem=B=2,Item=C=3" yields two packs, holding two rewards and one reward.
        /// </summary>
        public static List<RewardsPack> DeserializeToListRewardsPack(string text)
        {
            List<RewardsPack> result = new List<RewardsPack>();

            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            
            string[] rewardsPacks = CommonUtils.Split(text, ",");
            
            foreach (string rewardsPackText in rewardsPacks)
            {
                List<Reward> rewards = DeserializeToListReward(rewardsPackText);
                
                result.Add(new RewardsPack(rewards));
            }

            return result;
        }
        
        /// <summary>
        /// From "Item_Coin = 15"
        /// To [(Item_Coin, 15)]
        /// </summary>
        public static List<Price> DeserializeToListPrice(string text)
        {
            List<Price> result = new List<Price>();

            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            
            string[] prices = CommonUtils.Split(text, "\n");
            
            foreach (string priceText in prices)
            {
                Price price = DeserializeToPrice(priceText);
                
                result.Add(price);
            }

            return result;
        }
        
        /// <summary>
        /// From "Item_Coin = 15"
        /// To [(Item_Coin, 15)]
        /// </summary>
        public static Price DeserializeToPrice(string text)
        {
            // The part before '=' is the item id and the part after it is read by
            // CommonUtils.GetInt, so the text needs at least two parts.
            string[] priceParams = CommonUtils.Split(text, "=");
            
            string itemId = priceParams[0];
            int itemCount = CommonUtils.GetInt(priceParams[1]);
            
            return new Price(itemId, itemCount);
        }
        
        /// <summary>
        ///  From "Type@CompletedLevelsCountRequirement:Value=10"
        ///  To "IGDRequirement"
        /// </summary>
        public static List<IGDRequirement> DeserializeToListGDRequirements(string text)
        {
            List<IGDRequirement> result = new List<IGDRequirement>();

            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            
            string[] requirements = CommonUtils.Split(text, "\n");
            
            foreach (string requirement in requirements)
            {
                result.Add(DeserializeGDRequirement(requirement));
            }

            return result;
        }

        /// <summary>
        /// From "Type@CompletedLevelsCountRequirement:Value=10"
        /// To "IGDRequirement"
        /// </summary>
        public static IGDRequirement DeserializeGDRequirement(string text)
        {
            // Only the four types below are built; any other parsed type throws
            // ArgumentOutOfRangeException. Each reads its number from the "value" parameter, which
            // is found regardless of case. So the text needs a ':' part such as "Value=10", which
            // passes 10 to the requirement's constructor. A missing key or a missing parameter
            // part makes the lookup throw.
            RequirementConfig rConfig = ParseRequirementConfig(text);
            OfferRequirementType type = CommonUtils.GetEnumFromString<OfferRequirementType>(rConfig.type);

            switch (type)
            {
                case OfferRequirementType.CompletedLevelsCountRequirement:
                {
                    return new GDRequirementCompletedLevelsCount(CommonUtils.GetInt(rConfig.paramDict["value"]));
                }

                case OfferRequirementType.MinAvailableLevelsRequirement:
                {
                    return new GDRequirementMinAvailableLevels(CommonUtils.GetInt(rConfig.paramDict["value"]));
                }
                
                case OfferRequirementType.MaxCompletedLevelsCountRequirement:
                {
                    return new GDRequirementMaxCompletedLevelsCount(CommonUtils.GetInt(rConfig.paramDict["value"]));
                }

                case OfferRequirementType.CompletedLevelsCountExactlyRequirement:
                {
                    return new GDRequirementCompletedLevelsCountExactly(CommonUtils.GetInt(rConfig.paramDict["value"]));
                }
                
                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }
        
        private static RequirementConfig ParseRequirementConfig(string text)
        {
            RequirementConfig result = new RequirementConfig();
            
            string[] parts = CommonUtils.Split(text, ":");
            
            // The first piece names the requirement type. The second piece, if present, holds the
            // parameters, and any further pieces are ignored. Without it, paramDict stays null.
            result.type = parts[0];

            if (parts.Length > 1)
            {
                result.paramDict = DeserializeToDictParamsWithEqSeparator(parts[1]);
            }

            return result;
        }
        
        private static Dictionary<string, string> DeserializeToDictParamsWithEqSeparator(string text)
        {
            // Keys compare ignoring case, so "Value" and "value" are the same key.
            Dictionary<string, string> result =new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            
            // For example, "Value=10;Max=3" gives {Value: "10", Max: "3"}. A repeated key, in any
            // case, throws ArgumentException from Add, and a pair with fewer than two parts fails
            // on keyValue[1].
            string[] parameters = CommonUtils.Split(text, ";");
            
            foreach (string parameter in parameters)
            {
                string[] keyValue=CommonUtils.Split(parameter,"=");
                result.Add(keyValue[0],keyValue[1]);
            }

            return result;
        }
        
        /// <summary>
        /// Intermediate parse result holding the raw type name and its optional parameter map.
        /// </summary>
        private class RequirementConfig
        {
            public string type;
            public Dictionary<string, string> paramDict;
        }
    }
}
