/// <summary> Где в общем тексте уровней лежит JSON одного уровня (разбирается, когда уровень впервые нужен) </summary>
public class UnparsedMatch3LevelData
{
    public int Index = -1;
    public int str_ind_start;
    public int str_length;
}
