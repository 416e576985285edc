/*
 * Decides which of two map objects is in front by comparing their footprints, each sized by the
 * palette brush that the object's brush hash selects. GetData turns a position and size into the
 * first and last cells of the footprint, and spaceToIso adds a depth of half of X plus Y to each
 * cell.
 */
using Weldavo.Core.Extensions;

namespace Expeditions.Map.Sorting
{
    public class StandardComparator
    {
        private readonly Expeditions.Palette.EEPaletteTable _paletteTable;

        public StandardComparator(Expeditions.Palette.EEPaletteTable paletteTable)
        {
            _paletteTable = paletteTable;
        }

        public bool IsFirstInFrontOfSecond(EEMapObject first, EEMapObject second)
        {
            var brush1 = _paletteTable.GetBrush(first.GetBrushHash(false));
            var brush2 = _paletteTable.GetBrush(second.GetBrushHash(false));

            // For example, position (2,3) with size (2,2) gives min (2,3) and max (3,4).
            var firstData = GetData(first.Position, brush1.GetSize);
            var secondData = GetData(second.Position, brush2.GetSize);

            // Rules apply in order. A shared starting row or column compares the other axis, and a
            // footprint that ends before the other begins on X or on Y is in front. Otherwise the
            // starting cell with the smaller depth wins, and a tie counts as in front.
            if (firstData.Min.Y == secondData.Min.Y)
            {
                return firstData.Min.X < secondData.Min.X;
            }

            if (firstData.Min.X == secondData.Min.X)
            {
                return firstData.Min.Y < secondData.Min.Y;
            }

            if (firstData.Max.X < secondData.Min.X)
            {
                return true;
            }

            if (firstData.Max.Y < secondData.Min.Y)
            {
                return true;
            }

            return firstData.Min.VerticalDistance <= secondData.Min.VerticalDistance;
        }
        
        public static IsometricObjectData GetData(GridPosition position,  EEMapObjectSize size)
        {
            var positionMin = position;
            var positionMax = position + new GridPosition(size.X - 1, size.Y - 1);

            var min = spaceToIso(positionMin);
            var max = spaceToIso(positionMax);

            return new IsometricObjectData(min, max);
        }
        
        /// <summary>
        /// True only when the two footprints overlap strictly on X, Y and HorizontalDistance.
        /// </summary>
        private static bool Compare(IsometricObjectData hex1, IsometricObjectData hex2)
        {
            return hex1.Min.X < hex2.Max.X && hex2.Min.X < hex1.Max.X
                                           && hex1.Min.Y < hex2.Max.Y && hex2.Min.Y < hex1.Max.Y
                                           && hex1.Min.HorizontalDistance < hex2.Max.HorizontalDistance &&
                                           hex2.Min.HorizontalDistance < hex1.Max.HorizontalDistance;
        }

        public static IsometricPositionData spaceToIso(GridPosition position)
        {
            var x = position.X;
            var y = position.Y;
            // Float division keeps the half: (3,4) gives a depth of 3.5, not 3.
            return new IsometricPositionData(x, y, 0, (x + y) / 2.0f);
        }
    }
}
