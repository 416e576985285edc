/*
 * Maps ten level choices to ModifyJar, each passing one JarGenerateType. Levels 1 to 3 send the
 * bomb, blast and cross bonuses, 4 cookie, 5 licorice, 6 and 7 the two gum values, 8 the
 * ingredient cat value, 9 bird bonus and 10 ice cream. Unlike the panels that pass plain numbers,
 * the argument here is an enum value.
 */
using Match3;

public class LDJarModifyersPanel : LDBaseLeveledModifyersPanel
{
    public override void SetLevel1()
    {
        this.main.SelectCommand(LDCommandType.ModifyJar, JarGenerateType.BOMB_BONUS);
    }
    public override void SetLevel2()
    {
        this.main.SelectCommand(LDCommandType.ModifyJar, JarGenerateType.BLAST_BONUS);
    }
    public override void SetLevel3()
    {
        this.main.SelectCommand(LDCommandType.ModifyJar, JarGenerateType.CROSS_BONUS);
    }
    public override void SetLevel4()
    {
        this.main.SelectCommand(LDCommandType.ModifyJar, JarGenerateType.COOKIE);
    }
    public override void SetLevel5()
    {
        this.main.SelectCommand(LDCommandType.ModifyJar, JarGenerateType.LICORICE);
    }
    public override void SetLevel6()
    {
        this.main.SelectCommand(LDCommandType.ModifyJar, JarGenerateType.GUM);
    }
    public override void SetLevel7()
    {
        this.main.SelectCommand(LDCommandType.ModifyJar, JarGenerateType.GUM_2);
    }
    public override void SetLevel8()
    {
        this.main.SelectCommand(LDCommandType.ModifyJar, JarGenerateType.INGRIDIENT_CAT);
    }
    public override void SetLevel9()
    {
        this.main.SelectCommand(LDCommandType.ModifyJar, JarGenerateType.BIRD_BONUS);
    }
    public override void SetLevel10()
    {
        this.main.SelectCommand(LDCommandType.ModifyJar, JarGenerateType.ICE_CREAM);
    }
}
