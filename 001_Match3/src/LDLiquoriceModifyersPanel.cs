/// <summary>
/// Levels 1 and 2 place pieces 13 and 34.
/// </summary>
public class LDLiquoriceModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 13);
    }
    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 34);
    }
}
