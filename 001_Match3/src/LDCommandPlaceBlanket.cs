/*
 * Editor command that draws blankets. The first left click of a stroke sets the start cell of a
 * blanket in the chosen color, later left clicks in the same stroke resize that blanket to the
 * current cell, and HandleUp ends the stroke. A right click removes the blanket at the cell.
 */
using Match3;

public class LDCommandPlaceBlanket : LDCommand
{
    /// <summary>
    /// Static, so every instance shares one stroke flag; it stays set until HandleUp clears it.
    /// </summary>
    public static bool activated = false;
    
    private ChipColor chipColor;
    public LDCommandPlaceBlanket(LDCommandType type, LDLevelManipulator levelManipulator, object color) : base(type,
        levelManipulator)
    {
        chipColor = (ChipColor) color;
        UnityEngine.Debug.Log(chipColor);
    }

    public override void LeftClick(LDCell cell)
    {
        if (!activated)
        {
            activated = true;
            levelManipulator.SetBlanketStartPosition(chipColor, cell.Position);
        }
        else
        {
            levelManipulator.ResizeCurBlanket(cell.Position);            
        }
        
    }

    public override void HandleUp()
    {
        activated = false;
    }

    public override void RightClick(LDCell cell)
    {
        levelManipulator.RemoveBlanket(cell.Position);
    }
}
