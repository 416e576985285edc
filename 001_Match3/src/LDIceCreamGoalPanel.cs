/// <summary>
/// Counting goal whose toggle, in either state, selects AddModifyer with argument 6.
/// </summary>
public  class LDIceCreamGoalPanel : LDCountingGoalPanel
{
    public override void SetGoal(bool enabled)
    {
        this.main.SelectCommand(LDCommandType.AddModifyer, 6);
    }
}
