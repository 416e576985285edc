namespace Match3
{
    public enum MagicBallGenerateType
    {
        SpiderWebSimple,
        Stone1,
        Stone2,
        Cookie,
        TimeBomb,
        BonusBlast,
        BonusCross,
        BonusLightning,
        Wax,
        Petard,
    }
}
