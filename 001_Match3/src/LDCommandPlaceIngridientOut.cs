public class LDCommandPlaceIngridientOut : LDCommand
{
    public LDCommandPlaceIngridientOut(LDCommandType type, LDLevelManipulator levelManipulator) : base(type, levelManipulator)
    {
    }

    public override void LeftClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;

        levelManipulator.SetIngridientOut(cell.Position, true);
    }

    public override void RightClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;

        levelManipulator.SetIngridientOut(cell.Position, false);
    }
}
