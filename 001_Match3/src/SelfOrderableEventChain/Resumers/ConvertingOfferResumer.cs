/*
 * Empty marker resumer; the ConvertingOffer entry accepts it by type.
 */
namespace SelfOrderableEventChain.Resumers
{
    internal class ConvertingOfferResumer : ChainResumer
    {
    }
}
