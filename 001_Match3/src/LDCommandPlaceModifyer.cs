/// <summary>
/// Editor command that calls the manipulator's SetModifyer for the clicked cell with its modifier
/// type, passing true on a left click and false on a right click. Cells that hold a donut are
/// skipped, and the param must be a boxed int.
/// </summary>
public class LDCommandPlaceModifyer : LDCommand
{
    private int modifyerType;
    public LDCommandPlaceModifyer(LDCommandType type, LDLevelManipulator levelManipulator, object modifyerType) : base(type, levelManipulator)
    {
        this.modifyerType = (int)modifyerType;
    }

    public override void LeftClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;
        
        levelManipulator.SetModifyer(modifyerType, cell.Position, true);
    }

    public override void RightClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;
        
        levelManipulator.SetModifyer(modifyerType, cell.Position, false);
    }
}
