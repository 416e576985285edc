/// <summary>
/// Editor command that calls the manipulator's SetPiece for the clicked cell with its piece type,
/// passing true on a left click and false on a right click. Cells that hold a donut are skipped,
/// and the param must be a boxed int.
/// </summary>
public class LDCommandPlacePiece : LDCommand
{
    private int targetPieceType;

    public LDCommandPlacePiece(LDCommandType type, LDLevelManipulator levelManipulator, object pieceType) : base(type, levelManipulator)
    {
        targetPieceType = (int)pieceType;
    }

    public override void LeftClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;

        levelManipulator.SetPiece(targetPieceType, cell.Position, true);
    }

    public override void RightClick(LDCell cell)
    {
        if (levelManipulator.HaveDonutAtPos(cell.Position.X, cell.Position.Y))
            return;
        
        levelManipulator.SetPiece(targetPieceType, cell.Position, false);
    }
}
