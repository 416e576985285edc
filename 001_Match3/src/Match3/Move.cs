namespace Match3
{
    /// <summary>
    /// Ход: обмен фишек в двух соседних клетках; ход с накопительной бомбой подсказка ценит особо.
    /// Ходы равны, если меняют местами те же две клетки.
    /// </summary>
    public class Move
    {
        public readonly IPoint Pos1;
        public readonly IPoint Pos2;
        public readonly bool IsAccumulatedBombUsed;

        public Move(IPoint pos1, IPoint pos2, bool isAccumulatedBombUsed = false)
        {
            Pos1 = pos1;
            Pos2 = pos2;
            IsAccumulatedBombUsed = isAccumulatedBombUsed;
        }

        public bool IsVertical()
        {
            return Pos1.X == Pos2.X;
        }

        public static bool operator ==(Move a, Move b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Pos1 == b.Pos1 && a.Pos2 == b.Pos2 || a.Pos1 == b.Pos2 && a.Pos2 == b.Pos1;
        }

        public static bool operator !=(Move a, Move b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Move other && this == other;
        }

        public override int GetHashCode()
        {
            return Pos1.GetHashCode() ^ Pos2.GetHashCode();
        }
    }
}
