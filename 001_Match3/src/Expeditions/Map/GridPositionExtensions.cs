/*
 * Index a two-dimensional array by GridPosition, with X as the first index and Y as the second.
 * Out-of-range positions throw, as normal array indexing does.
 */
namespace Expeditions.Map
{
    public static class GridPositionExtensions
    {
        public static T Get<T>(this T[,] arr, GridPosition position)
        {
            return arr[position.X, position.Y];
        }

        public static void Set<T>(this T[,] arr, GridPosition position, T value)
        {
            arr[position.X, position.Y] = value;
        }
    }
}
