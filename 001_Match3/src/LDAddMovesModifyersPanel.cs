/*
 * Maps five levels of a leveled modifier panel onto piece placement: each SetLevelN override
 * passes PlacePiece with a consecutive id from 40 to 44 to main.SelectCommand.
 */
using UnityEngine;

public class LDAddMovesModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        main.SelectCommand(LDCommandType.PlacePiece, 40);
    }
    public override void SetLevel2()
    {
        main.SelectCommand(LDCommandType.PlacePiece, 41);
    }
    public override void SetLevel3()
    {
        main.SelectCommand(LDCommandType.PlacePiece, 42);
    }
    public override void SetLevel4()
    {
        main.SelectCommand(LDCommandType.PlacePiece, 43);
    }
    public override void SetLevel5()
    {
        main.SelectCommand(LDCommandType.PlacePiece, 44);
    }
}
