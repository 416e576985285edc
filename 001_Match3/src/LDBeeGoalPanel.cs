/// <summary>
/// Goal panel whose toggle, in either state, selects PlaceBee with no argument.
/// </summary>
public class LDBeeGoalPanel : LDBaseGoalPanel
{
    public override void SetGoal(bool enabled)
    {
        this.main.SelectCommand(LDCommandType.PlaceBee, null);
    }
}
