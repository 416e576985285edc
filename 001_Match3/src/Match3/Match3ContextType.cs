namespace Match3
{
    // вид игры, в котором идёт уровень; Default, Normal и Classic — прежние имена основной цепочки уровней (Saga)
    public enum Match3ContextType
    {
        Saga,
        AirBalloon,
        Story,
        Expeditions,
        LevelEditor,
        Default = Saga,
        Normal = Saga,
        Classic = Saga,
    }
}
