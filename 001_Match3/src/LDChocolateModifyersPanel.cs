/// <summary>
/// Each of the five level choices selects PlacePiece with its own number, from 20 for level 1 up by
/// one to 24 for level 5.
/// </summary>
public class LDChocolateModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 20);
    }

    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 21);
    }

    public override void SetLevel3()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 22);
    }

    public override void SetLevel4()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 23);
    }

    public override void SetLevel5()
    {
        this.main.SelectCommand(LDCommandType.PlacePiece, 24);
    }
}
