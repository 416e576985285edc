public class LDCommandPlaceTeleport : LDCommand
{
    public LDCommandPlaceTeleport(LDCommandType type, LDLevelManipulator levelManipulator) : base(type, levelManipulator)
    {
    }

    public override void LeftClick(LDCell cell)
    {
        levelManipulator.SetTeleport(cell.Position, true);
    }

    public override void RightClick(LDCell cell)
    {
        levelManipulator.SetTeleport(cell.Position, false);
    }
}
