/*
 * Counting goal for bonuses: switching it on opens the bonuses goal modifier panel with this task,
 * and switching it off closes modifier panels. InitWithTask defaults an empty bonusType to "any"
 * and shows the matching bonus sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class LDBonusesGoalPanel : LDCountingGoalPanel
{

    [SerializeField]
    private Image goalToggleIcon;

    public override void SetGoal(bool enabled)
    {
        if (enabled)
        {
            main.OpenModifyerPanel(LDModifyerPanelType.BonusesGoal, task);
        }
        else
        {
            main.CloseModifyerPanels();
        }
    }

    public override void InitWithTask(LevelTaskDataJson task)
    {
        base.InitWithTask(task);
        if (string.IsNullOrEmpty(task.bonusType))
        {
            task.bonusType = "any";
        }

        goalToggleIcon.sprite = main.imagesProvider.spritesBonuses[(int)task.BonusType];
    }
}
