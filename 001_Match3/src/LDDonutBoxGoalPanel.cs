/// <summary>
/// Goal panel whose toggle, in either state, selects PlaceDonutBox with no argument.
/// </summary>
public class LDDonutBoxGoalPanel : LDBaseGoalPanel
{
    public override void SetGoal(bool enabled)
    {
        this.main.SelectCommand(LDCommandType.PlaceDonutBox, null);
    }
}
