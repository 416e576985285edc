using Utils;

namespace Match3
{
    // генератор поля: n-е число - хэш (seed, n), один seed даёт ту же партию
    public class HashRandom : IRandom
    {
        private readonly uint _seed;
        private uint _index;

        public HashRandom(uint seed)
        {
            _seed = seed;
        }

        private uint NextHash()
        {
            uint h = _seed ^ unchecked(_index++ * 0x9E3779B9u);
            h ^= h >> 16;
            h = unchecked(h * 0x85EBCA6Bu);
            h ^= h >> 13;
            h = unchecked(h * 0xC2B2AE35u);
            h ^= h >> 16;
            return h;
        }

        public double NextDouble()
        {
            return NextHash() / 4294967296.0;
        }

        public int NextRange(int min, int max)
        {
            return min + (int)(NextDouble() * (max - min));
        }
    }
}
