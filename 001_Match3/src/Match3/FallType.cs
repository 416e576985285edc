namespace Match3
{
    public enum FallType
    {
        STRAIGHT,
        DIAGONAL_LEFT,
        DIAGONAL_RIGHT,
    }
}
