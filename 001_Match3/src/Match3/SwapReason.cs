namespace Match3
{
    public enum SwapReason
    {
        PLAYER,
        SWAP_BACK,
    }
}
