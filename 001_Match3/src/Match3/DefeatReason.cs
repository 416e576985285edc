namespace Match3
{
    public enum DefeatReason
    {
        NONE,
        NO_TURNS,
        NO_MORE_TURNS,
        BOMB_EXPLODE,
        NO_AVAILABLE_MOVES,
        STATE_IS_NOT_STABLE,
        DID_NOT_COMPLETE_LEVEL = NO_TURNS,
    }
}
