/*
 * Editor command for walls that ignores plain clicks and acts only in HandleDrag. The mouse button
 * released in that frame picks the action: left adds a wall of the stored level on the drag's side
 * of the cell, and right removes it. If neither button was released in that frame, nothing
 * changes.
 */
using Match3;
using UnityEngine;

public class LDCommandPlaceWall : LDCommand
{
    private int wallLevel;

    public LDCommandPlaceWall(LDCommandType type, LDLevelManipulator levelManipulator, object param) : base(type, levelManipulator)
    {
        wallLevel = (int) param;
    }

    public override void RightClick(LDCell cell)
    {
    }

    public override void LeftClick(LDCell cell)
    {
    }

    public override void HandleDrag(LDCell cell, Direction direction)
    {
        if (Input.GetMouseButtonUp(0))
        {
            levelManipulator.ChangeWallState(direction, cell.Position, wallLevel, true);
        }
        else if (Input.GetMouseButtonUp(1))
        {
            levelManipulator.ChangeWallState(direction, cell.Position, wallLevel, false);
        }
    }
}
