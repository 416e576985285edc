/// <summary>
/// Picks which bonus kind a bonuses goal counts. Open keeps the task it receives and switches on
/// the toggle matching its bonusType. Each level handler writes one bonus string into that same
/// task and asks main to rebuild the tasks.
/// </summary>
public class LDBonusesGoalBonusModifyersPanel : LDBaseLeveledModifyersPanel
{
    private LevelTaskDataJson task;

    public override void Open(object param)
    {
        this.gameObject.SetActive(true);
        // The whole group is cleared first, so a bonusType other than the five handled strings
        // leaves every toggle off.
        level1Toggle.group.SetAllTogglesOff();
        // param must be a LevelTaskDataJson, or the cast throws InvalidCastException.
        this.task = (LevelTaskDataJson)param;
        switch (this.task.bonusType)
        {
            case "any":
                level1Toggle.isOn = true;
                break;
            case "blast":
                level2Toggle.isOn = true;
                break;
            case "star":
                level3Toggle.isOn = true;
                break;
            case "bomb":
                level4Toggle.isOn = true;
                break;
            case "accumulated_bomb":
                level5Toggle.isOn = true;
                break;
        }
    }

    private void SetBonusGoalType(string bonusType)
    {
        this.task.bonusType = bonusType;
        // Runs after every write, so the rebuild sees the new bonusType.
        this.main.ReinitTasks();
    }

    public override void SetLevel1()
    {
        this.SetBonusGoalType("any");
    }
    public override void SetLevel2()
    {
        this.SetBonusGoalType("blast");
    }
    public override void SetLevel3()
    {
        this.SetBonusGoalType("star");
    }
    public override void SetLevel4()
    {
        this.SetBonusGoalType("bomb");
    }
    public override void SetLevel5()
    {
        this.SetBonusGoalType("accumulated_bomb");
    }
}
