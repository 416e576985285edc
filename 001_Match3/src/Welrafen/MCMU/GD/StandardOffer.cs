/*
 * Three offer kinds; OfferView matches them against OfferElementView.Type to pick which element to
 * show.
 */
namespace Welrafen.MCMU.GD
{
    public enum StandardOffer
    {
        Lives,
        Crystals,
        Spoons
    }
}
