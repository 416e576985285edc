namespace Match3
{
    public enum LightningReason
    {
        BONUS_LIGHTNING,
        BONUS = BONUS_LIGHTNING,
        CHARGING_MECHANISM,
    }
}
