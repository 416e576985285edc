public class LDCommandPlaceGenerator : LDCommand
{
    public LDCommandPlaceGenerator(LDCommandType type, LDLevelManipulator levelManipulator) : base(type, levelManipulator)
    {
    }

    public override void LeftClick(LDCell cell)
    {
        levelManipulator.SetGenerator(cell.Position, true);
    }

    public override void RightClick(LDCell cell)
    {
        levelManipulator.SetGenerator(cell.Position, false);
    }
}
