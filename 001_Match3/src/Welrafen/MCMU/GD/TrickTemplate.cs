/*
 * Trick definition whose ItemId and Description must be non-empty. Its item and its shop offer
 * must both exist in GameData.
 */
namespace Welrafen.MCMU.GD
{
    public class TrickTemplate : GameDataTemplateBase
    {
        public readonly string ItemId;
        public readonly string Description;
        public readonly string ShopOfferId;

        public override void ValidateSelf()
        {
            ValidateStringNotEmpty(ItemId);
            ValidateStringNotEmpty(Description);
        }

        public override void ValidateReferences(GameData gameData)
        {
            ValidateItemExists(gameData, ItemId);
            ValidateShopOfferExists(gameData, ShopOfferId);
        }
    }
}
