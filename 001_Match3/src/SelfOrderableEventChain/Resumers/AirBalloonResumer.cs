/*
 * Empty marker resumer; matched only by type in entries' CanResume.
 */
namespace SelfOrderableEventChain.Resumers
{
    internal class AirBalloonResumer : ChainResumer
    {
    }
}
