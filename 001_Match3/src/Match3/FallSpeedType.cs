namespace Match3
{
    public enum FallSpeedType
    {
        NORMAL,
        SLOW,
    }
}
