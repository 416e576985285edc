namespace Match3
{
    public enum ChipState
    {
        FALLING,
        BORNING,
        SWAPING,
        FREEZED,
        PROTECTED_FROM_HIT,
        PROTECTED_FROM_HIT_BY_NEIGHBOUR,
        PROTECTED_FROM_HIT_BY_BONUS,
        END_FALL,
    }
}
