using System.Collections.Generic;
using System.Linq;
using Match3;

/// <summary> Уровень, как его читает поле три-в-ряд: ответы ILevelStructure по разобранным параметрам уровня </summary>
public class Match3LevelStructure : ILevelStructure
{
	private readonly Match3LevelParameters _params;
	private int _loopIndex;

	public Match3ContextType Match3ContextType { get; private set; }

	public Match3LevelStructure(Match3LevelParameters parameters)
	{
		_params = parameters;
	}

	public void SetContextType(Match3ContextType type) { Match3ContextType = type; }
	public void SetLoopIndex(int loopIndex) { _loopIndex = loopIndex; }
	public string GetGroupId() { return _params.groupId; }
	public void SetGroupID(string value) { _params.groupId = value; }
	public IMatch3LevelParameters GetParams() { return _params; }
	public int Id => _params.index;
	public int GetUndertileCount() { return _params.UndertileObjectsCount(); }
	public int GetReleaseIngridientsCount() { return _params.ReleaseIngridientsCount(); }
	public int GetCellCount() { return _params.CellCount(); }
	public int GetDonutsCount() { return _params.GetDonutsCount(); }

	public int GetWidth() { return _params.fieldPattern.GetLength(0); }
	public int GetHeight() { return _params.fieldPattern.GetLength(1); }
	public int GetFieldValue(int x, int y) { return _params.fieldPattern[x, y] > 0 ? 1 : _params.fieldPattern[x, y]; }
	public int GetChipType(int x, int y) { return _params.colorPattern[x, y]; }
	public bool IsSetInConfig(int x, int y) { return _params.colorPattern[x, y] >= 0; }

	// веса цветов: из уровня, иначе поровну на первые colors цветов
	public Dictionary<ChipColor, float> GetAvailableColorsByWeights()
	{
		var result = new Dictionary<ChipColor, float>();
		for (int i = 0; i < _params.colors; i++)
		{
			float weight = _params.colorWeights != null && i < _params.colorWeights.Length ? (float)_params.colorWeights[i] : 1f;
			if (weight > 0f) result[(ChipColor)i] = weight;
		}
		return result;
	}

	public int GetLevelInd() { return _params.index; }
	public float GetUnbreakableWeight() { return _params.unbreakable; }
	public float GetVioletGenWeight() { return _params.violetProbability; }
	public int GetTunerTile(int x, int y) { return _params.tilesPattern[x, y]; }
	public int GetModifier(int x, int y) { return _params.modifiersPattern[x, y]; }
	public int GetSpecials(int x, int y) { return _params.specialsPattern[x, y]; }
	public int GetTunerWax(int x, int y) { return _params.gumPattern[x, y]; }
	public FlowerbedObjectData GetFlowerbed(int x, int y) { return _params.flowerbedData[x, y]; }
	public WallObjectData GetWall(int x, int y) { return _params.wallsData[x, y]; }
	public IngredientObjectData GetIngredient(int x, int y) { return _params.ingredientData[x, y]; }
	public int GetGumJar(int x, int y) { return _params.fireflyPattern[x, y]; }

	public int GetIceCreamMin() { return _params.iceCreamMin; }
	public int GetIceCreamMax() { return _params.iceCreamMax; }
	public int GetGumMin() { return _params.gumMin; }
	public int GetGumMax() { return _params.gumMax; }
	public int GetBlockMin() { return _params.blockMin; }
	public int GetBlockMax() { return _params.blockMax; }
	public int GetCookieMin() { return _params.cookieMin; }
	public int GetCookieMax() { return _params.cookieMax; }
	public int GetBombMin() { return _params.bombMin; }
	public int GetBombMax() { return _params.bombMax; }
	public int GetMagicBallMin() { return _params.magicBallsMin; }
	public int GetMagicBallMax() { return _params.magicBallsMax; }
	public int GetOwlMin() { return _params.owlMin; }
	public int GetOwlMax() { return _params.owlMax; }
	public int GetLicoriceMin() { return _params.licoriceMin; }
	public int GetLicoriceMax() { return _params.licoriceMax; }
	public int GetTimeBombTicks() { return _params.bombTicks; }

	// сколько клеток поля заранее заняты фишкой этого вида
	public int GetPredefinedCount(int type)
	{
		int count = 0;
		foreach (int chip in _params.colorPattern) if (chip == type) count++;
		return count;
	}

	public bool HasJam(int x, int y) { return _params.tilesPattern[x, y] == 7; }

	public UndertileObjectData GetUndertileObjectData(int x, int y)
	{
		string text = _params.undertilePattern[x, y];
		return string.IsNullOrEmpty(text) ? null : new UndertileObjectData(x, y, text);
	}

	public bool IsBlockingHoles() { return _params.blockingHoles; }
	public bool IsDiagonalFallAllowed() { return !_params.blockingHoles; }
	public bool IsCreateWithEmpty() { return _params.createWithEmpty; }
	public int GetMovesCount() { return _params.turns; }

	public LevelTasksDataContainer GetLevelTasksData()
	{
		return new LevelTasksDataContainer(_params.tasks.Cast<ILevelTaskData>().ToArray());
	}

	public bool NeedShuffleSpecials() { return _params.specialShuffable; }
	public bool IsHardLevel() { return _params.description != null && _params.description.Contains("hard"); }

	// заряжаемый механизм (панда) есть, когда уровень задаёт, сколько ему набрать
	public bool IsChargingMechanismExists() { return _params.pandaMax > 0; }
	public ChipColor GetChargingMechanismColor() { return (ChipColor)_params.pandaColor; }
	public int GetChargingMechanismNeedValue() { return _params.pandaMax; }
	public IPoint GetChargingMechanismPosition()
	{
		return IsChargingMechanismExists() ? _params.pandaPosition : IPoint.NAN;
	}

	public int GetVersion() { return _params.version; }
	public int GetBonusAccumulation() { return _params.bonusAccumulation; }
	public int GetBonusComboAccumulation() { return _params.bonusComboAccumulation; }
	public int GetJarProbability() { return _params.jarProbability; }

	public List<JarGenerateType> GetJarGenerateTypes(int posX, int posY)
	{
		JarObjectData jar = _params.jarData[posX, posY];
		return jar == null ? new List<JarGenerateType>() : jar.generatingTypes.Select(t => (JarGenerateType)t).ToList();
	}

	public bool IsJarAsSpawner(int x, int y) { return _params.jarPattern[x, y] == 1; }
	public bool IsJar(int x, int y) { return _params.jarData[x, y] != null; }

	// у каждого круга повтора своё зерно случайности
	public uint GetRandomSeed() { return _params.randomSeed == 0 ? 0 : _params.randomSeed + (uint)_loopIndex; }
	public bool IsOwlSpecialTarget(int x, int y) { return _params.owlSpecialsTarget[x, y] != 0; }
	public List<TeleportObjectData> GetTeleportsData() { return _params.teleportsData; }

}
