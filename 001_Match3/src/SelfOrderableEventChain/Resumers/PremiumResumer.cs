/*
 * Empty marker resumer carrying no data; matched only by its type.
 */
namespace SelfOrderableEventChain.Resumers
{
    internal class PremiumResumer : ChainResumer
    {
    }
}
