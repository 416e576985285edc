namespace Match3
{
    // номера типов фишек уровня, как в Common
    public enum ChipType
    {
        ICE_CREAM = 6,
        COOKIE = 8,
        SPIDER_WEB = 15,
        STONE_LEVEL_1 = 109,
        STONE_LEVEL_2 = 112,
    }
}
