public class LDCommandPlaceBirdTarget : LDCommand
{
    public LDCommandPlaceBirdTarget(LDCommandType type, LDLevelManipulator levelManipulator) : base(type, levelManipulator)
    {
    }

    public override void LeftClick(LDCell cell)
    {
        levelManipulator.SetBirdTarget(cell.Position, true);
    }

    public override void RightClick(LDCell cell)
    {
        levelManipulator.SetBirdTarget(cell.Position, false);
    }
}
