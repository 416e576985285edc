/// <summary> Уровень из файла уровней: его номер и разобранная структура поля </summary>
public class Match3LevelData
{
    private readonly Match3LevelStructure _structure;

    public int Id => _structure.GetLevelInd();

    public Match3LevelData(Match3Level level)
    {
        _structure = new Match3LevelStructure(new Match3LevelParameters(level));
    }

    public Match3LevelStructure GetLevelStructure()
    {
        return _structure;
    }
}
