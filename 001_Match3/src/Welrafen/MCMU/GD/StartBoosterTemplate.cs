
/*
 * Start-booster definition that links a booster type to an item, a shop offer and a minimum level,
 * with copy constructors that duplicate an existing template. ValidateSelf needs a RequiresLevel
 * of at least 1 and a non-empty Description. ValidateReferences needs ItemId to name an existing
 * item and ShopOffer to name an existing shop offer.
 */
namespace Welrafen.MCMU.GD
{
    public class StartBoosterTemplate : GameDataTemplateBase
    {
        public readonly StartBoosterType BoosterId;
        public readonly string ItemId;
        public readonly int RequiresLevel;
        public readonly int StartAmount;
        public readonly string ShopOffer;
        public readonly string Description;
        public readonly string Suggest;
        public readonly string Tutorial;
        public readonly string FreeDesc;
        
        public override void ValidateSelf()
        {
            ValidateIntInRange(RequiresLevel,1, int.MaxValue);
            ValidateStringNotEmpty(Description);
        }

        public override void ValidateReferences(GameData gameData)
        {
            ValidateItemExists(gameData,ItemId);
            ValidateShopOfferExists(gameData,ShopOffer);
        }

        public StartBoosterTemplate()
        {
        }

        public StartBoosterTemplate(StartBoosterTemplate toClone) : this(toClone.BoosterId, toClone.ItemId, toClone.RequiresLevel, toClone.StartAmount, toClone.ShopOffer, toClone.Description, toClone.Suggest, toClone.Tutorial, toClone.FreeDesc)
        {
            
        }
        
        /// <summary>
        /// Copies every field except RequiresLevel. For example, cloning a template with level 5
        /// and override 12 gives a level of 12.
        /// </summary>
        public StartBoosterTemplate(StartBoosterTemplate toClone, int requiresLevelOverride) : this(toClone.BoosterId, toClone.ItemId, requiresLevelOverride, toClone.StartAmount, toClone.ShopOffer, toClone.Description, toClone.Suggest, toClone.Tutorial, toClone.FreeDesc)
        {
            
        }
        
        /// <summary>
        /// Chains to the parameterless base constructor, so every template built through these
        /// constructors, copies included, leaves Id null.
        /// </summary>
        public StartBoosterTemplate(StartBoosterType boosterId, string itemId, int requiresLevel, int startAmount, string shopOffer, string description, string suggest, string tutorial, string freeDesc)
        {
            BoosterId = boosterId;
            ItemId = itemId;
            RequiresLevel = requiresLevel;
            StartAmount = startAmount;
            ShopOffer = shopOffer;
            Description = description;
            Suggest = suggest;
            Tutorial = tutorial;
            FreeDesc = freeDesc;
        }
    }
}
