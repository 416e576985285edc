using System;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Позиция клетки на поле: X — столбец, Y — строка (Y растёт вниз).
    /// </summary>
    [Serializable]
    public struct IPoint : IEquatable<IPoint>
    {
        public static readonly IPoint NAN = new IPoint(int.MinValue, int.MinValue);

        public int X;
        public int Y;

        public IPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public bool IsNAN()
        {
            return this == NAN;
        }

        public static float Distance(IPoint a, IPoint b)
        {
            float dx = a.X - b.X;
            float dy = a.Y - b.Y;
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        public static IPoint operator +(IPoint a, IPoint b) => new IPoint(a.X + b.X, a.Y + b.Y);
        public static IPoint operator -(IPoint a, IPoint b) => new IPoint(a.X - b.X, a.Y - b.Y);
        public static bool operator ==(IPoint a, IPoint b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(IPoint a, IPoint b) => !(a == b);

        public bool Equals(IPoint other) => this == other;
        public override bool Equals(object obj) => obj is IPoint other && this == other;
        public override int GetHashCode() => X * 397 ^ Y;
        public override string ToString() => "(" + X + ", " + Y + ")";
    }
}
