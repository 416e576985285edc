namespace Match3
{
    public enum TornadoAffectType
    {
        NONE,
        HIT,
        SILENT_DESTROY,
    }
}
