namespace UI.Common.RewardModule
{
    public enum ChestType
    {
        None,
        Initial,
        Gift,
        Standard,
        Bronze,
        Silver,
        Gold
    }
}
