using Match3;

public abstract class LDCommand
{
    protected LDCommandType type;
    protected LDLevelManipulator levelManipulator;

    protected LDCommand(LDCommandType type, LDLevelManipulator levelManipulator = null)
    {
        this.type = type;
        this.levelManipulator = levelManipulator;
    }

    public abstract void LeftClick(LDCell cell);

    public abstract void RightClick(LDCell cell);

    public virtual void HandleDrag(LDCell cell, Direction direction)
    {
    }

    public virtual void HandleUp()
    {
    }
}
