using System;

namespace Expeditions.Map
{
    /// <summary>The size of the expedition map in cells.</summary>
    [Serializable]
    public class GridData
    {
        public int X;
        public int Y;

        public GridData()
        {
        }

        public GridData(int x, int y)
        {
            X = x;
            Y = y;
        }

        public bool IsOut(int x, int y)
        {
            return x < 0 || y < 0 || x >= X || y >= Y;
        }

        public bool IsOut(GridPosition position)
        {
            return IsOut(position.X, position.Y);
        }

        public bool IsOut(GridPosition position, EEMapObjectSize size)
        {
            return IsOut(position) || IsOut(position.X + size.X - 1, position.Y + size.Y - 1);
        }

        public int MaxSize()
        {
            return Math.Max(X, Y);
        }
    }
}
