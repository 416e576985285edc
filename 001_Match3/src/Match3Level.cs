using System;
using System.Collections.Generic;

/// <summary>
/// Уровень, как он лежит в файле уровней (JSON). Поля поля — сетки 12x9 текстом: строки через '\n', клетки через ','
/// (jarSet — 108 клеток через '|', blanketsPattern — "вид:число:x:y:ширина:высота|...", teleportsPattern — "x:y>x:y|...").
/// </summary>
[Serializable]
public class Match3Level
{
	public int index;
	public int version;
	public string description = "";
	public int colors = 5;
	public int time;
	public int turns = 20;
	public uint randomSeed;
	public float unbreakable;
	public int gumMin;
	public int gumMax;
	public int blockMin;
	public int blockMax;
	public int cookieMin;
	public int cookieMax;
	public int licoriceMin;
	public int licoriceMax;
	public int owlMin;
	public int owlMax;
	public int iceCreamMin;
	public int iceCreamMax;
	public bool iceCreamGenerationLimitedByTask;
	public bool createWithEmpty;
	public bool blockingHoles;
	public int bombTicks;
	public int bombMin;
	public int bombMax;
	public int magicBallsMin;
	public int magicBallsMax;
	public bool specialShuffable;
	public float violetProbability;
	public int jarProbability;
	public int jarIngredientProbability;
	public int jarIngredientDeepSensor;
	public bool boostersLocked;
	public bool disabledHintOnIdle;
	public int bonusAccumulation;
	public int bonusComboAccumulation;
	public string groupId = "";
	public double[] colorWeights;
	public List<int> flowerbedColors;
	public List<int> ingredientsOnTurnsPercents;
	public int pandaMax;
	public int pandaColor;
	public Match3.IPoint pandaPosition;

	public string fieldPattern = "";
	public string colorPattern = "";
	public string superPattern = "";
	public string modifiersPattern = "";
	public string undertilePattern = "";
	public string tilesPattern = "";
	public string gumPattern = "";
	public string specialsPattern = "";
	public string owlSpecialsTarget = "";
	public string ingridientsPattern = "";
	public string jarPattern = "";
	public string jarSet = "";
	public string wallsPattern = "";
	public string flowerbedPattern = "";
	public string fireflyPattern = "";
	public string blanketsPattern = "";
	public string teleportsPattern = "";

	public List<LevelTaskDataJson> tasks = new List<LevelTaskDataJson>();
}
