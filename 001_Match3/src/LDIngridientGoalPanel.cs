/*
 * Counting goal for ingredients with a second toggle. Switching the goal on selects
 * PlaceIngridient and opens the penguins modifier panel for this task, and switching it off closes
 * modifier panels. The second toggle selects PlaceIngridientOut only when it is switched on. Close
 * resets that toggle after the base reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class LDIngridientGoalPanel : LDCountingGoalPanel
{
    [SerializeField]
    private Toggle ingridientOutToggle;

    public override void Init(LDMain main)
    {
        base.Init(main);

        ingridientOutToggle.onValueChanged.AddListener(SetIngridientOut);
    }

    public override void SetGoal(bool enabled)
    {
        if (enabled)
        {
            this.main.SelectCommand(LDCommandType.PlaceIngridient, null);
        }
        if (enabled)
        {
            this.main.SelectCommand(LDCommandType.PlaceIngridient, null);
            main.OpenModifyerPanel(LDModifyerPanelType.Penguins, task);
        }
        else
        {
            main.CloseModifyerPanels();
        }
    }

    public void SetIngridientOut(bool enabled)
    {
        if (enabled)
        {
            this.main.SelectCommand(LDCommandType.PlaceIngridientOut, null);
        }
    }

    public override void Close()
    {
        base.Close();
        ingridientOutToggle.isOn = false;
    }
}
