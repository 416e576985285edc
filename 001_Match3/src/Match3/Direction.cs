namespace Match3
{
    /// <summary>
    /// Направление к соседней клетке; TOP — к меньшему Y, DOWN — к большему (см. Grid.GetNeighbourCell).
    /// </summary>
    public enum Direction
    {
        TOP,
        DOWN,
        LEFT,
        RIGHT,
        TOPLEFT,
        TOPRIGHT,
        DOWNLEFT,
        DOWNRIGHT,
    }
}
