/*
 * Identifies a wall by the two cells it separates, with the order of the cells ignored. Both
 * equality operators and Equals treat (a, b) and (b, a) as equal. The hash code XORs the two point
 * hashes, which gives the same value for either order, so dictionary lookups work with cells in
 * any order.
 */
namespace Match3
{
    public class WallPos
    {
        public readonly IPoint Pos1;
        public readonly IPoint Pos2;

        public WallPos(IPoint pos1, IPoint pos2)
        {
            Pos1 = pos1;
            Pos2 = pos2;
        }

        /// <summary>
        /// Cells in the same row (equal Y) sit side by side, so the wall between them is vertical.
        /// </summary>
        public bool IsVertical() => Pos1.Y == Pos2.Y;
        public bool IsHorizontal() => Pos1.X == Pos2.X;

        public static bool operator ==(WallPos w1, WallPos w2)
        {
            var first = w1.Pos1 == w2.Pos1 && w1.Pos2 == w2.Pos2;
            // The swapped comparison is what makes the pair unordered.
            var second = w1.Pos1 == w2.Pos2 && w1.Pos2 == w2.Pos1;
            return first || second;
        }

        public static bool operator !=(WallPos w1, WallPos w2)
        {
            var first = w1.Pos1 == w2.Pos1 && w1.Pos2 == w2.Pos2;
            var second = w1.Pos1 == w2.Pos2 && w1.Pos2 == w2.Pos1;
            return !(first || second);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            return (WallPos)obj == this;
        }

        public override int GetHashCode()
        {
            // XOR is symmetric, so (a, b) and (b, a) hash alike, as the order-free equality
            // requires.
            return Pos1.GetHashCode() ^ Pos2.GetHashCode();
        }
    }
}
