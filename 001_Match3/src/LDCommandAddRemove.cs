/// <summary>
/// Editor command that toggles cells on and off: a left click enables the clicked cell and a right
/// click disables it, through the IsEnabled setter so the cell's look updates too. With any type
/// other than Cell, both clicks do nothing.
/// </summary>
public class LDCommandAddRemove : LDCommand
{
    private LDAddableAndRemoveableType type;

    public LDCommandAddRemove(LDCommandType commandType, LDAddableAndRemoveableType addableAndRemoveableType) : base(commandType)
    {
        type = addableAndRemoveableType;
    }

    public override void LeftClick(LDCell cell)
    {
        switch (type)
        {
            case LDAddableAndRemoveableType.Cell:
                cell.IsEnabled = true;
                break;
            default:
                break;
        }
    }

    public override void RightClick(LDCell cell)
    {
        switch (type)
        {
            case LDAddableAndRemoveableType.Cell:
                cell.IsEnabled = false;
                break;
            default:
                break;
        }
    }
}
