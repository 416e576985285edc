public class LDCommandClearCell : LDCommand
{
    public LDCommandClearCell(LDCommandType type, LDLevelManipulator levelManipulator) : base(type, levelManipulator)
    {
    }

    public override void LeftClick(LDCell cell)
    {
        levelManipulator.ClearCell(cell.Position);
    }

    public override void RightClick(LDCell cell)
    {
        levelManipulator.ClearCell(cell.Position);
    }
}
