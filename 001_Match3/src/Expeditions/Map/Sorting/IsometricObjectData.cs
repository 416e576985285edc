/*
 * Pairs the isometric data of an object's first and last footprint cells, as built by
 * StandardComparator.GetData.
 */
namespace Expeditions.Map.Sorting
{
    public struct IsometricObjectData
    {
        public readonly IsometricPositionData Min;
        public readonly IsometricPositionData Max;

        public IsometricObjectData(IsometricPositionData min, IsometricPositionData max)
        {
            Min = min;
            Max = max;
        }
    }
}
