namespace Utils
{
    /// <summary>A source of random numbers that can be seeded, so a match-3 run can be replayed.</summary>
    public interface IRandom
    {
        /// <summary>A number in [0, 1).</summary>
        double NextDouble();

        /// <summary>An integer in [min, max).</summary>
        int NextRange(int min, int max);
    }
}
