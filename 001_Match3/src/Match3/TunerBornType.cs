namespace Match3
{
    public enum TunerBornType
    {
        COMMON,
        JAR,
    }
}
