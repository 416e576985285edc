/// <summary>
/// Editor command that calls the manipulator's SetSpecial for the clicked cell with its special
/// type, passing true on a left click and false on a right click. Cells that hold a donut are
/// skipped, and the param must be a boxed int.
/// </summary>
public class LDCommandPlaceSpecial : LDCommand
{
    private int specialType;

    public LDCommandPlaceSpecial(LDCommandType type, LDLevelManipulator manipulator, object param = null) : base(type, manipulator)
    {
        specialType = (int) param;
    }

    public override void LeftClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;
        
        levelManipulator.SetSpecial(specialType, cell.Position, true);
    }

    public override void RightClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;
        
        levelManipulator.SetSpecial(specialType, cell.Position, false);
    }
}
