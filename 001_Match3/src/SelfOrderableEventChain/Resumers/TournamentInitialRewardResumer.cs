/*
 * Empty public marker resumer carrying no data; matched only by type.
 */
namespace SelfOrderableEventChain.Resumers
{
    public class TournamentInitialRewardResumer : ChainResumer
    {
    }
}
