/*
 * Two cell states, LOCK_FROM_FALL_IN_ME at 0 and LOCK_FROM_FALL_FROM_ME at 1.
 */
namespace Match3 {
    public enum CellState  {
        LOCK_FROM_FALL_IN_ME   = 0,
        LOCK_FROM_FALL_FROM_ME  = 1,

    }
}
