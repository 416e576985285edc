public class LDCommandPlaceDonutBox : LDCommand
{
    public LDCommandPlaceDonutBox(LDCommandType type, LDLevelManipulator levelManipulator) : base(type, levelManipulator)
    {
    }

    public override void LeftClick(LDCell cell)
    {
        levelManipulator.PlaceDonutBox(cell.Position);
    }

    public override void RightClick(LDCell cell)
    {
        levelManipulator.RemoveDonutBox(cell.Position);
    }
}
