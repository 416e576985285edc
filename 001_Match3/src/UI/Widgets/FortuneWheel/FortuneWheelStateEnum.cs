namespace UI.Widgets.FortuneWheel
{
    public enum FortuneWheelStateEnum
    {
        Inactive,
        Active,
        Advertisement,
        Finished
    }
}
