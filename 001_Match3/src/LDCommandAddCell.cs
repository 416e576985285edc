public class LDCommandAddCell : LDCommand
{
    public LDCommandAddCell(LDCommandType type, LDLevelManipulator levelManipulator) : base(type, levelManipulator)
    {
    }

    public override void LeftClick(LDCell cell)
    {
        levelManipulator.ChangeCellState(cell.Position, true);
    }

    public override void RightClick(LDCell cell)
    {
        levelManipulator.ChangeCellState(cell.Position, false);
    }
}
