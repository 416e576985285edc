/*
 * Trigger kinds: every win, completed house, or local house level equality.
 */
namespace LoadableContent.Puzzle.Logic
{
    public enum Trigger
    {
        EveryWin,
        CompleteHouse,
        LocalHouseLevelEquals
    }
}
