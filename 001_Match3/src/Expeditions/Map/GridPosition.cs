using System;
using UnityEngine;

namespace Expeditions.Map
{
    /// <summary>A cell of the expedition map.</summary>
    [Serializable]
    public struct GridPosition : IEquatable<GridPosition>
    {
        public int X;
        public int Y;

        public GridPosition(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>False for the unset position (-1, -1 or any negative cell).</summary>
        public bool ValueSetted => X >= 0 && Y >= 0;

        public static float Distance(GridPosition a, GridPosition b)
        {
            var dx = a.X - b.X;
            var dy = a.Y - b.Y;
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        public static GridPosition operator +(GridPosition a, GridPosition b) => new GridPosition(a.X + b.X, a.Y + b.Y);
        public static GridPosition operator -(GridPosition a, GridPosition b) => new GridPosition(a.X - b.X, a.Y - b.Y);
        public static GridPosition operator *(GridPosition a, int scale) => new GridPosition(a.X * scale, a.Y * scale);
        public static GridPosition operator /(GridPosition a, int scale) => new GridPosition(a.X / scale, a.Y / scale);
        public static bool operator ==(GridPosition a, GridPosition b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(GridPosition a, GridPosition b) => !(a == b);

        public bool Equals(GridPosition other) => this == other;
        public override bool Equals(object obj) => obj is GridPosition other && this == other;
        public override int GetHashCode() => (X * 397) ^ Y;
        public override string ToString() => $"({X}, {Y})";
    }
}
