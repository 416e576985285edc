/*
 * Offer triggers start at one, so the default value zero matches no member.
 */
namespace Welrafen.MCMU.GD
{
    public enum OfferTriggerType
    {
        OnTownEnter           = 1,
        BuyMoreLivesCanceled  = 2
    }
}
