/*
 * Adds an editable amount and an optional gather-all toggle to the goal panel. The amount is
 * written to task.Amount when editing ends, and a non-integer entry reverts to the text the field
 * held when it was selected. A manual amount turns gather-all off. InitWithTask shows the task's
 * amount and turns gather-all on only when that amount equals the level's lowering ingredient
 * count.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LDCountingGoalPanel : LDBaseGoalPanel
{
    [SerializeField]
    protected TMP_InputField goalCountInput;

    [SerializeField]
    private Toggle gatherAllToggle;

    /// <summary>
    /// Holds the text the field had when it was selected, for restoring after a failed parse. It is
    /// null until the field is first selected.
    /// </summary>
    private string prevCount;

    public override void Init(LDMain main)
    {
        base.Init(main);

        goalCountInput.onEndEdit.AddListener(GoalCountChanged);
        goalCountInput.onSelect.AddListener(GoalCountSelected);

        if (gatherAllToggle != null)
        {
            gatherAllToggle.onValueChanged.AddListener(SetGatherAll);
        }
    }

    public void GoalCountChanged(string count)
    {
        int newCount;
        if (!int.TryParse(count, out newCount))
        {
            goalCountInput.text = prevCount;
            return;
        }

        task.Amount = newCount;

        if (gatherAllToggle != null)
        {
            // Setting isOn to false raises SetGatherAll(false) if the toggle was on, so task.all
            // is cleared too.
            gatherAllToggle.isOn = false;
        }
    }

    public override void Close()
    {
        base.Close();
        if (gatherAllToggle != null)
        {
            gatherAllToggle.isOn = false;
        }
    }

    public virtual void SetGatherAll(bool enabled)
    {
        task.all = enabled;
    }

    public void GoalCountSelected(string count)
    {
        prevCount = count;
    }

    public override void InitWithTask(LevelTaskDataJson task)
    {
        base.InitWithTask(task);
        goalCountInput.text = task.Amount.ToString();

        if (gatherAllToggle != null)
        {
            if(main.levelParameters.ingridientsPattern == null)
            {
                gatherAllToggle.isOn = false;
            }
            else
            {
                gatherAllToggle.isOn = task.Amount == main.levelParameters.LoweringIngridientsCount();
            }
        }
    }
}
