/// <summary>
/// Levels 1 to 4 place pieces 45 to 48, in order.
/// </summary>
public class LDLiquoriceStaticModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 45);
    }

    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 46);
    }

    public override void SetLevel3()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 47);
    }

    public override void SetLevel4()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 48);
    }
}
