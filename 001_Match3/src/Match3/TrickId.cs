/*
 * String identifiers for the four trick kinds, kept as constants.
 */
namespace Match3
{
    public class TrickId
    {
        public const string Hummer = "trickHummer";
        public const string Color = "trickColor";
        public const string Bomb = "trickBomb";
        public const string Purge = "trickPurge";
    }
}
