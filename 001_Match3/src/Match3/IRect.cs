namespace Match3
{
    /// <summary>
    /// Прямоугольник клеток поля, границы включительно.
    /// </summary>
    public struct IRect
    {
        public readonly int MinX;
        public readonly int MaxX;
        public readonly int MinY;
        public readonly int MaxY;

        public IRect(int minX, int maxX, int minY, int maxY)
        {
            MinX = minX;
            MaxX = maxX;
            MinY = minY;
            MaxY = maxY;
        }
    }
}
