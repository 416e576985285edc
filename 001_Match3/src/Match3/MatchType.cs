namespace Match3
{
    // числа — вес хода для подсказки (HintManager берёт наибольший)
    public enum MatchType
    {
        Match3 = 3,
        Match4 = 4,
        Match5l = 6,
        MatchCross = 5,
    }
}
