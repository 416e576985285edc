public class LDCommandSelector
{
    public LDCommand CurrentCommand { get; private set; }

    public void SelectCommand(LDCommandType type, LDLevelManipulator levelManipulator, object param = null)
    {
        CurrentCommand = LDCommandsFactory.CreateCommand(type, levelManipulator, param);
    }

    public void DisableCommand()
    {
        CurrentCommand = null;
    }
}
