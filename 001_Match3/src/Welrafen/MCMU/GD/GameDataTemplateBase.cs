/*
 * Base class for every game-data template. Each entry carries a string Id and implements two
 * validation passes: ValidateSelf checks its own fields, and ValidateReferences checks its links
 * into a loaded GameData. Each protected helper below throws a plain Exception naming the concrete
 * type and Id when its check fails. The first failing check therefore ends the validation method
 * that called it.
 */
using System;

namespace Welrafen.MCMU.GD
{
    [Serializable]
    public abstract class GameDataTemplateBase
    {
        public readonly string Id;
        
        public abstract void ValidateSelf();
        public abstract void ValidateReferences(GameData gameData);

        public GameDataTemplateBase(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Used by derived constructors that pass no id; Id then stays null.
        /// </summary>
        public GameDataTemplateBase()
        { }

        protected void ValidateStringNotEmpty(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                throw new Exception("GameData invalid: type: "+GetType()+" Id: "+Id+" Error: String is Null Or Empty: "+ value);
            }
        }
        
        protected void ValidateNotNull(object value)
        {
            if (value == null)
            {
                throw new Exception("GameData invalid: type: "+GetType()+" Id: "+Id+" Null object");
            }
        }
        
        /// <summary>
        /// Both bounds are inclusive: with min 1 and max int.MaxValue, 0 throws and 1 passes.
        /// </summary>
        protected void ValidateIntInRange(int value, int min, int max)
        {
            if (value<min || value>max)
            {
                throw new Exception("GameData invalid: : " + GetType() + " Id: " + Id + " Error: INT value is not in range! value: " + value + " min: " + min + "max: " + max);
            }
        }

        /// <summary>
        /// The uint and int operands are compared as long, so a negative min admits every value.
        /// </summary>
        protected void ValidateUIntInRange(uint value, int min, int max)
        {
            if (value < min || value > max)
            {
                throw new Exception("GameData invalid: : " + GetType() + " Id: " + Id + " Error: uint value is not in range! value: "+ value + " min: " + min + "max: " + max);
            }
        }

        protected void ValidateItemExists(GameData gameData, string itemId)
        {
            if (!gameData.ItemExists(itemId))
            {
                throw new Exception("GameData invalid! type: "+GetType()+" Id: "+Id+" invalid reference to item: "+itemId);
            }
        }

        protected void ValidateShopOfferExists(GameData gameData, string offerId)
        {
            if (!gameData.ShopOfferExists(offerId))
            {
                throw new Exception("GameData invalid! type: "+GetType()+" Id: "+Id+" invalid reference to shopOffer: "+offerId);
            }
        }
        
        protected void ValidateInAppProductExists(GameData gameData, string id)
        {
            if (!gameData.InAppProductExists(id))
            {
                throw new Exception("GameData invalid! type: "+GetType()+" Id: "+Id+" invalid reference to InAppProduct: "+id);
            }
        }
        /// <summary>
        /// Only Item rewards are checked, through GameData.ItemExists; rewards of any other type
        /// always pass.
        /// </summary>
        protected void ValidateRewardIsValid(GameData gameData, Reward reward)
        {
            if (reward.Type == RewardType.Item && !gameData.ItemExists(reward.Id))
            {
                throw new Exception("GameData invalid! type: "+GetType()+" Id: "+Id+" invalid reference to item: "+reward.Id);
            }
        }
        
        /// <summary>
        /// Zero passes; only a negative price throws.
        /// </summary>
        protected void ValidateInAppPriceIsValid(float price)
        {
            if (price < 0.0f)
            {
                throw new Exception($"GameData invalid! type: {GetType() + " Id: " + Id} inapp price invalid");
            }
        }

        /// <summary>
        /// The item must exist and the count must be at least 1, so a price with a count of 0
        /// throws.
        /// </summary>
        protected void ValidatePriceIsValid(GameData gameData, Price price)
        {
            if (!gameData.ItemExists(price.ItemId))
            {
                throw new Exception("GameData invalid! type: " + GetType() + " Id: " + Id + " invalid reference to item: " + price.ItemId);
            }
            
            if (price.Count<1)
            {
                throw new Exception("GameData invalid! type: " + GetType() + " Id: " + Id + " invalid price count: " + price.Count);
            }
        }
    }
}
