using System.Collections.Generic;
using Match3;

/// <summary> Уровень, разобранный из его текстового вида (Match3Level) в сетки; ToLevel собирает текст обратно </summary>
public class Match3LevelParameters : IMatch3LevelParameters
{
	public int index;
	public int version;
	public string description;
	public string groupId;
	public List<LevelTaskDataJson> tasks;

	public Match3LevelParameters(Match3Level level)
	{
		index = level.index;
		version = level.version;
		description = level.description;
		groupId = level.groupId;
		tasks = level.tasks ?? new List<LevelTaskDataJson>();
		colors = level.colors;
		time = level.time;
		turns = level.turns;
		randomSeed = level.randomSeed;
		unbreakable = level.unbreakable;
		gumMin = level.gumMin; gumMax = level.gumMax;
		blockMin = level.blockMin; blockMax = level.blockMax;
		cookieMin = level.cookieMin; cookieMax = level.cookieMax;
		licoriceMin = level.licoriceMin; licoriceMax = level.licoriceMax;
		owlMin = level.owlMin; owlMax = level.owlMax;
		iceCreamMin = level.iceCreamMin; iceCreamMax = level.iceCreamMax;
		iceCreamGenerationLimitedByTask = level.iceCreamGenerationLimitedByTask;
		createWithEmpty = level.createWithEmpty;
		blockingHoles = level.blockingHoles;
		bombTicks = level.bombTicks; bombMin = level.bombMin; bombMax = level.bombMax;
		magicBallsMin = level.magicBallsMin; magicBallsMax = level.magicBallsMax;
		specialShuffable = level.specialShuffable;
		violetProbability = level.violetProbability;
		jarProbability = level.jarProbability;
		jarIngredientProbability = level.jarIngredientProbability;
		jarIngredientDeepSensor = level.jarIngredientDeepSensor;
		boostersLocked = level.boostersLocked;
		disabledHintOnIdle = level.disabledHintOnIdle;
		bonusAccumulation = level.bonusAccumulation;
		bonusComboAccumulation = level.bonusComboAccumulation;
		colorWeights = level.colorWeights;
		flowerbedColors = level.flowerbedColors;
		ingredientsOnTurnsPercents = level.ingredientsOnTurnsPercents;
		pandaMax = level.pandaMax; pandaColor = level.pandaColor; pandaPosition = level.pandaPosition;

		fieldPattern = Numbers(level.fieldPattern, 1);
		colorPattern = Numbers(level.colorPattern, -1);
		superPattern = Numbers(level.superPattern, 0);
		modifiersPattern = Numbers(level.modifiersPattern, 0);
		tilesPattern = Numbers(level.tilesPattern, 0);
		gumPattern = Numbers(level.gumPattern, 0);
		specialsPattern = Numbers(level.specialsPattern, 0);
		owlSpecialsTarget = Numbers(level.owlSpecialsTarget, 0);
		fireflyPattern = Numbers(level.fireflyPattern, 0);
		jarPattern = Numbers(level.jarPattern, 0);
		undertilePattern = Strings(level.undertilePattern);
		ingridientsPattern = Strings(level.ingridientsPattern);
		wallsPattern = Strings(level.wallsPattern);
		flowerbedPattern = Strings(level.flowerbedPattern);
		jarSet = string.IsNullOrEmpty(level.jarSet) ? null : GridStringByStringWithoutNewLine(level.jarSet);

		ingredientData = GetIngredientData(ingridientsPattern);
		wallsData = GetWallsData(wallsPattern);
		flowerbedData = GetFlowerbedData(flowerbedPattern);
		jarData = jarSet != null ? GetJarData(jarSet) : GetJarData(jarPattern);
		if (!string.IsNullOrEmpty(level.blanketsPattern))
		{
			blanketsData = GetBlanketsData(level.blanketsPattern);
			blanketsList = new List<BlanketObjectData>(blanketsData.Values);
		}
		if (!string.IsNullOrEmpty(level.teleportsPattern))
			GetTeleportsData(level.teleportsPattern, out teleportsData);
	}

	public Match3Level ToLevel()
	{
		return new Match3Level
		{
			index = index, version = version, description = description, groupId = groupId, tasks = tasks,
			colors = colors, time = time, turns = turns, randomSeed = randomSeed, unbreakable = unbreakable,
			gumMin = gumMin, gumMax = gumMax, blockMin = blockMin, blockMax = blockMax,
			cookieMin = cookieMin, cookieMax = cookieMax, licoriceMin = licoriceMin, licoriceMax = licoriceMax,
			owlMin = owlMin, owlMax = owlMax, iceCreamMin = iceCreamMin, iceCreamMax = iceCreamMax,
			iceCreamGenerationLimitedByTask = iceCreamGenerationLimitedByTask, createWithEmpty = createWithEmpty,
			blockingHoles = blockingHoles, bombTicks = bombTicks, bombMin = bombMin, bombMax = bombMax,
			magicBallsMin = magicBallsMin, magicBallsMax = magicBallsMax, specialShuffable = specialShuffable,
			violetProbability = violetProbability, jarProbability = jarProbability,
			jarIngredientProbability = jarIngredientProbability, jarIngredientDeepSensor = jarIngredientDeepSensor,
			boostersLocked = boostersLocked, disabledHintOnIdle = disabledHintOnIdle,
			bonusAccumulation = bonusAccumulation, bonusComboAccumulation = bonusComboAccumulation,
			colorWeights = colorWeights, flowerbedColors = flowerbedColors, ingredientsOnTurnsPercents = ingredientsOnTurnsPercents,
			pandaMax = pandaMax, pandaColor = pandaColor, pandaPosition = pandaPosition,
			fieldPattern = GridToString(fieldPattern), colorPattern = GridToString(colorPattern),
			superPattern = GridToString(superPattern), modifiersPattern = GridToString(modifiersPattern),
			tilesPattern = GridToString(tilesPattern), gumPattern = GridToString(gumPattern),
			specialsPattern = GridToString(specialsPattern), owlSpecialsTarget = GridToString(owlSpecialsTarget),
			fireflyPattern = GridToString(fireflyPattern), undertilePattern = GridToString(undertilePattern),
			ingridientsPattern = GridToString(ingridientsPattern), flowerbedPattern = GridToString(flowerbedPattern),
			wallsPattern = WallsDataToString(wallsData), jarSet = JarDataToString(jarData),
			blanketsPattern = BlanketsDataToString(blanketsData),
			teleportsPattern = string.Join("|", teleportsData),
		};
	}

	private int[,] Numbers(string text, int empty)
	{
		return string.IsNullOrEmpty(text) ? InitNumberGrid(empty) : GridNumbersByString(text);
	}

	private string[,] Strings(string text)
	{
		return string.IsNullOrEmpty(text) ? InitStringGrid() : GridStringByString(text);
	}
}
