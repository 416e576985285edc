/*
 * Empty resumer that every ChainEntryStandard entry accepts by type.
 */
namespace SelfOrderableEventChain.Resumers
{
    public class StandardChainResumer : ChainResumer
    {
    }
}
