/*
 * Shop offer kinds: Trick 1, Lives 2, Booster 3.
 */
namespace Welrafen.MCMU.GD
{
    public enum ShopOfferType
    {
        Trick = 1,
        Lives = 2,
        Booster = 3
    }
}
