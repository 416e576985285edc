/*
 * Holds a distribution name and two long values, Till and Duration, all set by the constructor.
 */
namespace Welrafen.MCMU.Managers.Manifest.Entries
{
    public sealed class DistributionData
    {
        public string Distribution;
        public long Till;
        public long Duration;

        public DistributionData(string distribution, long till, long duration)
        {
            Distribution = distribution;
            Till = till;
            Duration = duration;
        }
    }
}
