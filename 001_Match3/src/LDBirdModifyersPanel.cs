/*
 * Level 1 selects an AddModifyer command with id 11, while level 2 selects AddBirdTarget with no
 * parameter.
 */
using UnityEngine;

public class LDBirdModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        main.SelectCommand(LDCommandType.AddModifyer, 11);
    }
    public override void SetLevel2()
    {
        main.SelectCommand(LDCommandType.AddBirdTarget, null);
    }
}
