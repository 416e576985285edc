namespace Utils
{
    /// <summary>IRandom on System.Random: the same seed gives the same sequence.</summary>
    public class DotNetRandom : IRandom
    {
        private readonly System.Random _random;

        public DotNetRandom(uint seed)
        {
            _random = new System.Random(unchecked((int) seed));
        }

        public double NextDouble()
        {
            return _random.NextDouble();
        }

        public int NextRange(int min, int max)
        {
            return _random.Next(min, max);
        }
    }
}
