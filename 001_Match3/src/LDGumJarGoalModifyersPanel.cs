/// <summary>
/// Overrides the first five level handlers of the leveled modifier panel with empty bodies, so
/// those choices select no command.
/// </summary>
public class LDGumJarGoalModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
    }

    public override void SetLevel2()
    {
    }

    public override void SetLevel3()
    {
    }

    public override void SetLevel4()
    {
    }

    public override void SetLevel5()
    {
    }
}
