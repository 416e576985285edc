namespace Match3
{
    public enum WallType
    {
        Horizontal,
        Vertical,
    }
}
