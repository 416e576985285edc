namespace Match3
{
    public enum HitResultType
    {
        None,
        NotApplied,
        Hitted,
        Destroyed,
    }
}
