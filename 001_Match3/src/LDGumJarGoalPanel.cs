/// <summary>
/// Counting goal whose toggle, in either state, selects PlaceGumJar with no argument.
/// </summary>
public  class LDGumJarGoalPanel : LDCountingGoalPanel
{
    public override void SetGoal(bool enabled)
    {
        this.main.SelectCommand(LDCommandType.PlaceGumJar, null);
    }
}
