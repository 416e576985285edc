/*
 * Holds grid cell coordinates plus two depth values; StandardComparator.spaceToIso sets
 * HorizontalDistance to 0 and VerticalDistance to half of X plus Y.
 */
namespace Expeditions.Map.Sorting
{
    public struct IsometricPositionData
    {
        public int X;
        public int Y;
        public double HorizontalDistance;
        public float VerticalDistance;


        public IsometricPositionData(int x, int y, double horizontalDistance, float verticalDistance)
        {
            X = x;
            Y = y;
            HorizontalDistance = horizontalDistance;
            VerticalDistance = verticalDistance;
        }
    }
}
