/*
 * In-app product entry with a name, price, icon, store product id, type and rewards, plus helpers
 * that total its ruby rewards.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.Helpers.JSON;
using Welrafen.Managers.InApp.Data;
using Welrafen.MCMU;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Welrafen.MCMU.GD
{
    public class InAppProductTemplate : GameDataTemplateBase
    {
        [JsonConverter(typeof(JsonCustomConverterRewards))]
        public List<Reward> Rewards;
        public string Name;
        public float Price;
        public string Icon;
        public string ProductId;
        [JsonConverter(typeof(StringEnumConverter))]
        public readonly InAppType Type;
        [JsonConverter(typeof(StringEnumConverter))]
        public BankOfferType OfferType;
        public IInAppData Product;
        
        /// <summary>
        /// Sums the counts of Item rewards whose Id equals the ruby constant. For example, [Item
        /// ruby 50, Item ruby 10, other item 3] gives 60, and an empty list gives 0.
        /// </summary>
        public int RewardRuby()
        {
            return Rewards.Sum(r => r.Type == RewardType.Item && r.Id == global::Utils.Constants.Items.Ruby ? r.Count : 0);
        }

        public int RewardValue()
        {
            return RewardRuby();
        }

        /// <summary>
        /// Store-specific product id, derived from ProductId through
        /// Constants.StoreSpecificInappID.
        /// </summary>
        public string AppPID => global::Utils.Constants.StoreSpecificInappID(ProductId);

        /// <summary>
        /// Price may be 0 but not negative. AppPID must be non-empty. Rewards must not be null,
        /// which RewardRuby and ValidateReferences both rely on.
        /// </summary>
        public override void ValidateSelf()
        {
            ValidateStringNotEmpty(Name);
            ValidateInAppPriceIsValid(Price);
            ValidateStringNotEmpty(Icon);
            ValidateStringNotEmpty(AppPID);
            ValidateNotNull(Rewards);
        }

        public override void ValidateReferences(GameData gameData)
        {
            foreach (Reward reward in Rewards)
            {
                ValidateRewardIsValid(gameData,reward);
            }
        }
    }
}
