/// <summary>
/// Level choices select PlaceWall with the level number itself as argument, 1 to 3.
/// </summary>
public class LDWallModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.PlaceWall, 1);
    }
    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.PlaceWall, 2);
    }
    public override void SetLevel3()
    {
        this.main.SelectCommand(LDCommandType.PlaceWall, 3);
    }
}
