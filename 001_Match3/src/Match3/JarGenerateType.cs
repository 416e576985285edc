namespace Match3
{
    // номера хранятся в данных банок уровня (JarObjectData.generatingTypes, по цифре на тип); -1 как Common.GENERATOR
    public enum JarGenerateType
    {
        GENERATOR = -1,
        NONE = 0,
        BOMB_BONUS = 1,
        BLAST_BONUS = 2,
        CROSS_BONUS = 3,
        COOKIE = 4,
        LICORICE = 5,
        GUM = 6,
        GUM_2 = 7,
        INGRIDIENT_CAT = 8,
        BIRD_BONUS = 9,
        ICE_CREAM = 10,
    }
}
