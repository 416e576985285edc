/// <summary>
/// Maps six level choices to AddSpecial with consecutive arguments 11 to 16: level n sends 10 + n,
/// so level 3 sends 13.
/// </summary>
public class LDHoneyModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 11);
    }
    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 12);
    }
    public override void SetLevel3()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 13);
    }
    public override void SetLevel4()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 14);
    }
    public override void SetLevel5()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 15);
    }
    public override void SetLevel6()
    {
        this.main.SelectCommand(LDCommandType.AddSpecial, 16);
    }
}
