using System;

namespace Expeditions.Map
{
    /// <summary>Cells a map object covers along X and Y.</summary>
    [Serializable]
    public struct EEMapObjectSize
    {
        public int X;
        public int Y;

        public EEMapObjectSize(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
