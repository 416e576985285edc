/*
 * Empty ChainResumer subtype used as the resumer type of RegularOfferChainEntry.
 */
namespace SelfOrderableEventChain.Entries
{
    using SelfOrderableEventChain.Resumers;

    internal class RegularOfferChainResumer : ChainResumer
    {
    }
}
