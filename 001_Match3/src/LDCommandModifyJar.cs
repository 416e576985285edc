/// <summary>
/// Editor command that calls the manipulator's ChangeGeneratorType for the clicked cell with its
/// generating type, passing true on a left click and false on a right click. Clicks on a cell that
/// holds a donut are ignored.
/// </summary>
public class LDCommandModifyJar : LDCommand
{
    private int generatingType;

    public LDCommandModifyJar(LDCommandType type, LDLevelManipulator manipulator, object param = null) : base(type, manipulator)
    {
        // The param must be a boxed int; the default null makes this unboxing cast throw.
        generatingType = (int) param;
    }

    public override void LeftClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;

        levelManipulator.ChangeGeneratorType(generatingType, cell.Position, true);
    }

    public override void RightClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;

        levelManipulator.ChangeGeneratorType(generatingType, cell.Position, false);
    }
}
