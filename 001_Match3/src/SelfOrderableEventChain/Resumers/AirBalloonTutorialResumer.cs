/*
 * Empty marker resumer; AirBalloonTutorial and its final entry both accept it.
 */
namespace SelfOrderableEventChain.Resumers
{
    internal class AirBalloonTutorialResumer : ChainResumer
    {
        
    }
}
