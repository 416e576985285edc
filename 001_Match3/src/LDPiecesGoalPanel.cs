/*
 * Counting goal for colored pieces: switching it on opens the pieces goal modifier panel with this
 * task, and switching it off closes modifier panels. InitWithTask defaults an empty color to "0"
 * and uses the parsed color as the index into the color sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class LDPiecesGoalPanel : LDCountingGoalPanel
{
    [SerializeField]
    private Image goalToggleIcon;
    public override void SetGoal(bool enabled)
    {
        if (enabled)
        {
            main.OpenModifyerPanel(LDModifyerPanelType.PiecesGoal, task);
        }
        else
        {
            main.CloseModifyerPanels();
        }
    }

    public override void InitWithTask(LevelTaskDataJson task)
    {
        base.InitWithTask(task);
        if (string.IsNullOrEmpty(task.color))
        {
            task.color = "0";
        }
        goalToggleIcon.sprite = main.imagesProvider.spritesColors[int.Parse(task.color)];
    }
}
