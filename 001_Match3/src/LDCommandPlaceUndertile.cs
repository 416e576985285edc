/*
 * Editor command that calls the manipulator's SetUndertile at the clicked cell, passing true on a
 * left click and false on a right click. The param must be a boxed Vector2 that gives the
 * undertile size.
 */
using UnityEngine;

public class LDCommandPlaceUndertile : LDCommand
{
    private Vector2 undertileSize;

    public LDCommandPlaceUndertile(LDCommandType type, LDLevelManipulator levelManipulator, object size) : base(type, levelManipulator)
    {
        undertileSize = (Vector2) size;
    }

    public override void LeftClick(LDCell cell)
    {
        levelManipulator.SetUndertile(undertileSize, cell.Position, true);        
    }

    public override void RightClick(LDCell cell)
    {
        levelManipulator.SetUndertile(undertileSize, cell.Position, false);
    }
}
