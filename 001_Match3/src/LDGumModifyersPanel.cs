/// <summary>
/// Level choices select AddSpecial with argument 20 for level 1 and 21 for level 2.
/// </summary>
public class LDGumModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 20);
    }
    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 21);
    }
}
