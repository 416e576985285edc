/// <summary>
/// Data for the files browser window: whether it saves or loads, and the level to save.
/// </summary>
public class LDFilesBrowserWindowModel : LDBaseWindowModel
{
    public LDFilesBrowserMode Mode { get; private set; }
    public Match3Level Level { get; private set; }

    public LDFilesBrowserWindowModel(LDFilesBrowserMode mode, Match3Level level)
    {
        Mode = mode;
        Level = level;
    }
}
