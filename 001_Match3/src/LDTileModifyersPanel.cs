/// <summary>
/// Level choices select PlaceTile with argument 1 for level 1 and 2 for level 2.
/// </summary>
public class LDTileModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.PlaceTile, 1);
    }
    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.PlaceTile, 2);
    }
}
