namespace Match3
{
    public enum LightningReason
    {
        BONUS,
        BONUS_LIGHTNING,
        CHARGING_MECHANISM,
    }
}
