namespace Match3
{
    public enum LevelTaskType
    {
        REMOVE_PIECE,
        REMOVE_COLOR,
        REMOVE_GUM,
        REMOVE_LINE,
        REMOVE_ARROW,
        REMOVE_TILE,
        REMOVE_BONUS,
        REMOVE_SPIDERWEB,
        SPREAD_JAM,
        REMOVE_GOLDBAR,
        LOWER_INGRIDIENT,
        RELEASE_INGRIDIENT,
        RELEASE_GUMJAR,
        RELEASE_DONUTS,
        REMOVE_WAX,
    }
}
