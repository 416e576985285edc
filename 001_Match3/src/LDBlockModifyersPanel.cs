/// <summary>
/// Level choices select AddSpecial with argument 2 for level 1 and 4 for level 2.
/// </summary>
public class LDBlockModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 2);
    }
    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 4);
    }
}
