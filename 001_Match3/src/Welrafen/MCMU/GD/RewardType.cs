/*
 * Reward kinds; None is 0, and the rest count up from Item at 1.
 */
namespace Welrafen.MCMU.GD
{
    public enum RewardType
    {
        None = default,

        Item,

        Life,
        InfiniteLives,
        InfiniteItem,

        PuzzleBox,
        Premium,
        ExpeditionItem
    }
}
