/// <summary>
/// Level choices select AddSpecial with argument 24 for level 1 and 25 for level 2.
/// </summary>
public class LDDoughModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 24);
    }
    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 25);
    }
}
