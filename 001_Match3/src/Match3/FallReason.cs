namespace Match3
{
    public enum FallReason
    {
        COMMON,
        TELEPORT,
    }
}
