/// <summary>
/// Итоги сыгранного уровня: ходы, покупки, бонусы и выполнение заданий (для аналитики и экранов итогов).
/// </summary>
public class Match3GameResults
{
    public readonly ILevelStructure level;
    public readonly bool isWin;

    public int bonusTimeSpending;
    public bool cantShuffle;
    public bool extraTurnsModeUsed;
    public bool gameProlongationUsed;
    public int movesBought;
    public int movesAddedByAd;
    public bool showDialog;
    public int timeSpent;
    public int tricksUsed;
    public int tricksUsedFree;
    public int tricksUsedPrice;
    public int turnsLeft;
    public bool turnsOver;
    public int turnsUsed;

    public int destroyLeft;
    public int destroyLeft1;
    public int destroyLeft2;

    public int percentsCompleted;
    public int percentsCompleted1;
    public int percentsCompleted2;

    public Match3GameResults(ILevelStructure level, bool isWin)
    {
        this.level = level;
        this.isWin = isWin;
    }
}
