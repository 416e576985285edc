/*
 * Maps the seven level choices of the leveled modifier panel to the PlaceBlanket command, each
 * passing one chip color: levels 1 to 7 send blue, yellow, green, orange, red, purple and dark
 * blue, in that order.
 */
using Match3;


public class LDBlanketModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.PlaceBlanket, Match3.ChipColor.BLUE);
    }
    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.PlaceBlanket, Match3.ChipColor.YELLOW);
    }
    public override void SetLevel3()
    {
        this.main.SelectCommand(LDCommandType.PlaceBlanket, Match3.ChipColor.GREEN);
    }
    public override void SetLevel4()
    {
        this.main.SelectCommand(LDCommandType.PlaceBlanket, Match3.ChipColor.ORANGE);
    }
    public override void SetLevel5()
    {
        this.main.SelectCommand(LDCommandType.PlaceBlanket, Match3.ChipColor.RED);
    }
    public override void SetLevel6()
    {
        this.main.SelectCommand(LDCommandType.PlaceBlanket, Match3.ChipColor.PURPLE);
    }
    public override void SetLevel7()
    {
        this.main.SelectCommand(LDCommandType.PlaceBlanket, Match3.ChipColor.DARKBLUE);
    }
}
