/*
 * Maps eight level choices to PlaceUndertile with a Vector2 argument. Levels 1 to 4 send (n, 2n),
 * from (1, 2) up to (4, 8). Levels 5 to 8 send the swapped pairs, with m = n - 4, (2m, m), from
 * (2, 1) up to (8, 4).
 */
using UnityEngine;

public class LDUndertileGoalModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.PlaceUndertile, new Vector2(1, 2));
    }

    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.PlaceUndertile, new Vector2(2, 4));
    }

    public override void SetLevel3()
    {
        this.main.SelectCommand(LDCommandType.PlaceUndertile, new Vector2(3, 6));
    }

    public override void SetLevel4()
    {
        this.main.SelectCommand(LDCommandType.PlaceUndertile, new Vector2(4, 8));
    }
    public override void SetLevel5()
    {
        this.main.SelectCommand(LDCommandType.PlaceUndertile, new Vector2(2, 1));
    }
    public override void SetLevel6()
    {
        this.main.SelectCommand(LDCommandType.PlaceUndertile, new Vector2(4, 2));
    }
    public override void SetLevel7()
    {
        this.main.SelectCommand(LDCommandType.PlaceUndertile, new Vector2(6, 3));
    }
    public override void SetLevel8()
    {
        this.main.SelectCommand(LDCommandType.PlaceUndertile, new Vector2(8, 4));
    }
}
