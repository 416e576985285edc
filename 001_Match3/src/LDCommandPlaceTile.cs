/// <summary>
/// Editor command that calls the manipulator's SetTile with its tile type, true on a left click and
/// false on a right click. Unlike most placement commands, it makes no donut check.
/// </summary>
public class LDCommandPlaceTile : LDCommand
{
    private int tileType;

    public LDCommandPlaceTile(LDCommandType type, LDLevelManipulator levelManipulator, object tile) : base(type, levelManipulator)
    {
        tileType = (int) tile;
    }

    public override void LeftClick(LDCell cell)
    {
        levelManipulator.SetTile(tileType, cell.Position, true);
    }

    public override void RightClick(LDCell cell)
    {
        levelManipulator.SetTile(tileType, cell.Position, false);
    }
}
