/// <summary>
/// Editor command whose left and right click handlers are both empty, so using it on a cell changes
/// nothing.
/// </summary>
public class LDCommandPlaceBlocker : LDCommand
{
    private object targetCellType;
    public LDCommandPlaceBlocker(LDCommandType type, object cellType) : base(type)
    {
        targetCellType = cellType;
    }

    public override void LeftClick(LDCell cell)
    {
        
    }

    public override void RightClick(LDCell cell)
    {
        
    }
}
