/// <summary>
/// Picks the chip color a pieces goal counts. Open keeps the task it receives and switches on the
/// toggle matching its color string. Each level handler writes a color index string into that same
/// task and asks main to rebuild the tasks. Level n stores the string of n - 1, so level 1 writes
/// "0" and level 7 writes "6".
/// </summary>
public class LDPiecesGoalColorModifyersPanel : LDBaseLeveledModifyersPanel
{
    private LevelTaskDataJson task;

    public override void Open(object param)
    {
        this.gameObject.SetActive(true);
        // All toggles are cleared first, so a color outside "0" to "6" leaves none on.
        level1Toggle.group.SetAllTogglesOff();
        // param must be a LevelTaskDataJson, or the cast throws InvalidCastException.
        this.task = (LevelTaskDataJson)param;
        switch (this.task.color)
        {
            case "0":
                level1Toggle.isOn = true;
                break;
            case "1":
                level2Toggle.isOn = true;
                break;
            case "2":
                level3Toggle.isOn = true;
                break;
            case "3":
                level4Toggle.isOn = true;
                break;
            case "4":
                level5Toggle.isOn = true;
                break;
            case "5":
                level6Toggle.isOn = true;
                break;
            case "6":
                level7Toggle.isOn = true;
                break;
        }
    }

    private void SetPieceGoalColor(string color)
    {
        this.task.color = color;
        this.main.ReinitTasks();
    }

    public override void SetLevel1()
    {
        this.SetPieceGoalColor("0");
    }

    public override void SetLevel2()
    {
        this.SetPieceGoalColor("1");
    }

    public override void SetLevel3()
    {
        this.SetPieceGoalColor("2");
    }

    public override void SetLevel4()
    {
        this.SetPieceGoalColor("3");
    }

    public override void SetLevel5()
    {
        this.SetPieceGoalColor("4");
    }

    public override void SetLevel6()
    {
        this.SetPieceGoalColor("5");
    }
    public override void SetLevel7()
    {
        this.SetPieceGoalColor("6");
    }
}
