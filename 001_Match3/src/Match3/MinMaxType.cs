namespace Match3
{
    public enum MinMaxType
    {
        BLOCK,
        COOKIE,
        LICORICE,
        GUM,
        ICE_CREAM,
        OWL,
    }
}
