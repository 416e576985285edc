/// <summary>
/// Maps seven level choices to PlaceFlowerbed with consecutive arguments: level n sends 49 + n, so
/// level 1 sends 50 and level 7 sends 56.
/// </summary>
public class LDFlowerbedModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.PlaceFlowerbed, 50);
    }

    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.PlaceFlowerbed, 51);
    }

    public override void SetLevel3()
    {
        this.main.SelectCommand(LDCommandType.PlaceFlowerbed, 52);
    }

    public override void SetLevel4()
    {
        this.main.SelectCommand(LDCommandType.PlaceFlowerbed, 53);
    }

    public override void SetLevel5()
    {
        this.main.SelectCommand(LDCommandType.PlaceFlowerbed, 54);
    }

    public override void SetLevel6()
    {
        this.main.SelectCommand(LDCommandType.PlaceFlowerbed, 55);
    }

    public override void SetLevel7()
    {
        this.main.SelectCommand(LDCommandType.PlaceFlowerbed, 56);
    }
}
