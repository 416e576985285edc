/// <summary>
/// Level choices select PlacePiece with argument 8, 31 or 32 for levels 1 to 3.
/// </summary>
public class LDCookieModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 8);
    }
    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 31);
    }
    public override void SetLevel3()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 32);
    }
}
