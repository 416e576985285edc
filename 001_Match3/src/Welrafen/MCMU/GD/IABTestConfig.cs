namespace Welrafen.MCMU.GD
{
    /// <summary>The settings an A/B test entry gives the players it is rolled for (its template's Config).</summary>
    public interface IABTestConfig
    {
    }
}
