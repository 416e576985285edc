using System;
using System.Collections.Generic;

/// <summary> Файл уровней: {"configs":[{уровень}, ...]} </summary>
[Serializable]
public class Match3LevelsDataJsonContainer
{
    public List<Match3Level> configs = new List<Match3Level>();
}
