namespace Welrafen.MCMU.GD
{
    /// <summary>One variant of an A/B test: its id, its weight in the roll and its settings.</summary>
    public class ABTestEntry
    {
        public string entryID;
        public int weight;
        public IABTestConfig config;
    }
}
