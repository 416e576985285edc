public class LDJamGoalPanel : LDBaseGoalPanel
{
    public override void SetGoal(bool enabled)
    {
        // Selects jam placement whether the toggle turns on or off.
        this.main.SelectCommand(LDCommandType.PlaceJam, null);
    }
}
