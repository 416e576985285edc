/*
 * Editor command that calls the manipulator's SetIngridient for the clicked cell with its
 * ingredient type, passing true on a left click and false on a right click. Cells that hold a
 * donut are skipped. The factory builds it with fixed types for both PlaceBee and PlaceIngridient.
 */
using Match3;

public class LDCommandPlaceIngridient : LDCommand
{
    private int ingridientType;
    public LDCommandPlaceIngridient(LDCommandType type, LDLevelManipulator levelManipulator, object ingridient) : base(type, levelManipulator)
    {
        ingridientType = (int)ingridient;
    }

    public override void LeftClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;
        
        levelManipulator.SetIngridient(ingridientType, cell.Position, true);
    }

    public override void RightClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;
        
        levelManipulator.SetIngridient(ingridientType, cell.Position, false);
    }
}
