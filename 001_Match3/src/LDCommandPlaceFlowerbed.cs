/// <summary>
/// Editor command that calls the manipulator's SetFlowerbed for the clicked cell with its flowerbed
/// color, passing true on a left click and false on a right click. Cells that hold a donut are
/// skipped on either click.
/// </summary>
public class LDCommandPlaceFlowerbed : LDCommand
{
    private int flowerbedColor;
    public LDCommandPlaceFlowerbed(LDCommandType type, LDLevelManipulator levelManipulator, object param) : base(type, levelManipulator)
    {
        flowerbedColor = (int) param;
    }

    public override void LeftClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;
        
        levelManipulator.SetFlowerbed(cell.Position, flowerbedColor, true);
    }

    public override void RightClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;
        
        levelManipulator.SetFlowerbed(cell.Position, flowerbedColor, false);
    }
}
