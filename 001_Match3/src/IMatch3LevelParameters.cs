/*
 * Holds the settings and cell grids of one match-3 level, with queries, clearing helpers and text
 * converters over them. Grids are 12 columns by 9 rows, indexed [column, row]. The ByString
 * parsers read either 9 lines of 12 comma-separated values or one pipe-separated run of 108
 * entries, and the ToString writers emit the same row-by-row layouts. The Is...Empty and Contains
 * checks treat a null grid as empty, while several Clear and Count helpers first create a default
 * grid with an Init method and so leave the field non-null. Teleport ids are shared state:
 * GetFreeTeleportId reserves the lowest free id and each teleport's OnDestroy releases it through
 * OnTeleportDestroy.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Weldavo.ScaryOwl.Managers;
using Match3;
using Object = UnityEngine.Object;
using System.Text.RegularExpressions;

public abstract class IMatch3LevelParameters
{
  public int    colors                          = 0;
  public int    time                            = 0;
  public int    turns                           = 0;
  public float  unbreakable                     = 0f;
  public int    gumMin                          = 0;
  public int    gumMax                          = 0;
  public int    blockMin                        = 0;
  public int    blockMax                        = 0;
  public int    cookieMin                       = 0;
  public int    cookieMax                       = 0;
  public int    licoriceMin                     = 0;
  public int    licoriceMax                     = 0;
  public int    owlMin                          = 0;
  public int    owlMax                          = 0;
  public int    iceCreamMax                     = 0;
  public int    iceCreamMin                     = 0;
  public int    starProbability                 = 0;
  public uint   randomSeed                      = 0;
  public bool   iceCreamGenerationLimitedByTask = false;
  public bool   createWithEmpty;
  public bool   blockingHoles                   = false;
  public int    bombTicks;
  public int    bombMin                         = 0;
  public int    bombMax                         = 0;
  public int    magicBallsMin                   = 0;
  public int    magicBallsMax                   = 0;
  public bool   specialShuffable                = false;
  public float  violetProbability               = 0;
  public int    jarProbability;
  public int    jarIngredientProbability        = 0;
  public int    jarIngredientDeepSensor         = 0;
  public bool   shuffleUndertile                = false;
  public bool   boostersLocked                  = false;
  public IPoint pandaPosition;
  public int    pandaMax                        = 0;
  public int    pandaColor                      = 0;
  public float[] magicBallChances               = null;
  public bool   disabledHintOnIdle              = false;

  /// <summary>
  /// Pattern grids are indexed [column, row]; the Init methods and text parsers below create them
  /// 12 columns wide and 9 rows high.
  /// </summary>
  public double[]  colorWeights        = null;
  public int[,]    fieldPattern        = null;
  public int[,]    colorPattern        = null;
  public int[,]    superPattern        = null;
  public int[,]    modifiersPattern    = null;
  public string[,] undertilePattern    = null;
  public int[,]    tilesPattern        = null;
  public int[,]    jamPattern          = null;
  public int[,]    gumPattern          = null;
  public int[,]    specialsPattern     = null;
  public int[,]    owlSpecialsTarget   = null;
  public string[,] ingridientsPattern  = null;
  public int[,]    jarPattern          = null;
  public string[,] jarSet              = null;
  /// <summary>
  /// These NonSerialized object grids have the shapes returned by GetJarData, GetIngredientData,
  /// GetWallsData and GetFlowerbedData, which parse the matching string or number patterns.
  /// </summary>
  [NonSerialized]
  public JarObjectData[,]         jarData        = null;
  [NonSerialized]
  public IngredientObjectData[,]  ingredientData = null;
  [NonSerialized]
  public List<BlanketObjectData>  blanketsList   = null;
  public string[,] wallsPattern             = null;
  [NonSerialized]
  public WallObjectData[,] wallsData        = null;
  public string[,] flowerbedPattern         = null;
  [NonSerialized]
  public FlowerbedObjectData[,]       flowerbedData         = null;
  public int[,]   fireflyPattern            = null;
  public int      bonusAccumulation         = 0;
  public int      bonusComboAccumulation    = 0;
  public List<int>  flowerbedColors         = null;
  [NonSerialized]
  public Dictionary<ChipColor,BlanketObjectData>  blanketsData = new Dictionary<ChipColor, BlanketObjectData>();
  [NonSerialized]
  public List<TeleportObjectData> teleportsData = new List<TeleportObjectData>();
  [NonSerialized]
  public List<int> ingredientsOnTurnsPercents = null;
  /// <summary>
  /// Ids reserved by GetFreeTeleportId and released by OnTeleportDestroy; the list is created on
  /// the first reservation.
  /// </summary>
  private List<int> usedTeleportsIds = null;

	/// <summary>
	/// True when the grid is null or every cell is 0; the scan stops at the first non-zero cell.
	/// </summary>
	public bool FirefliesIsEmpty()
	{
		if (fireflyPattern != null)
		{
			for (int i = 0; i < fireflyPattern.GetLength(0); i++)
			{
				for (int j = 0; j < fireflyPattern.GetLength(1); j++)
				{
					if (fireflyPattern[i, j] != 0)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Only tile values 1 and 2 count here, the same ones TilesClearIce resets. Value 7 belongs to
	/// the jam methods and is ignored.
	/// </summary>
	public bool IceTilesIsEmpty()
	{
		if (tilesPattern != null)
		{
			for (int i = 0; i < tilesPattern.GetLength(0); i++)
			{
				for (int j = 0; j < tilesPattern.GetLength(1); j++)
				{
					if (tilesPattern[i, j] == 1 || tilesPattern[i, j] == 2)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Creates an all-zero tilesPattern when none exists, so the field is never null afterwards.
	/// Then it resets each 1 or 2 cell to 0 and leaves other values untouched.
	/// </summary>
	public void TilesClearIce()
	{
		if (tilesPattern == null)
		{
			InitTilesPattern();
		}
		for (int i = 0; i < tilesPattern.GetLength(0); i++)
		{
			for (int j = 0; j < tilesPattern.GetLength(1); j++)
			{
				if (tilesPattern[i, j] == 1 || tilesPattern[i, j] == 2)
				{
					tilesPattern[i, j] = 0;
				}
			}
		}
	}

	/// <summary>
	/// A cell counts as occupied when its string is neither null nor empty.
	/// </summary>
	public bool UndertilesIsEmpty()
	{
		if (undertilePattern != null)
		{
			for (int i = 0; i < undertilePattern.GetLength(0); i++)
			{
				for (int j = 0; j < undertilePattern.GetLength(1); j++)
				{
					if (!string.IsNullOrEmpty(undertilePattern[i, j]))
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Looks only for tile value 7, the value TilesClearJam resets to 0.
	/// </summary>
	public bool JamTilesIsEmpty()
	{
		if (tilesPattern != null)
		{
			for (int i = 0; i < tilesPattern.GetLength(0); i++)
			{
				for (int j = 0; j < tilesPattern.GetLength(1); j++)
				{
					if (tilesPattern[i, j] == 7)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	public void TilesClearJam()
	{
		if (tilesPattern == null)
		{
			InitTilesPattern();
		}
		for (int i = 0; i < tilesPattern.GetLength(0); i++)
		{
			for (int j = 0; j < tilesPattern.GetLength(1); j++)
			{
				if (tilesPattern[i, j] == 7)
				{
					tilesPattern[i, j] = 0;
				}
			}
		}
	}

	/// <summary>
	/// Counts only cells equal to exactly 1, whereas IsFieldPresent accepts any positive value.
	/// With no fieldPattern it returns 108, which is 12 × 9, the same as when IsFieldPresent
	/// reports every cell present.
	/// </summary>
	public int CellCount()
	{
		if (fieldPattern == null)
		{
			return 108;
		}
		int num = 0;
		for (int i = 0; i < fieldPattern.GetLength(0); i++)
		{
			for (int j = 0; j < fieldPattern.GetLength(1); j++)
			{
				if (fieldPattern[i, j] == 1)
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// A null pattern gives 0 without creating a grid.
	/// </summary>
	public int UndertileObjectsCount()
	{
		if (undertilePattern == null)
		{
			return 0;
		}
		int num = 0;
		for (int i = 0; i < undertilePattern.GetLength(0); i++)
		{
			for (int j = 0; j < undertilePattern.GetLength(1); j++)
			{
				if (!string.IsNullOrEmpty(undertilePattern[i, j]))
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Counts cells whose text contains "3|" anywhere, for example "3|0" or "3|2|out". A null
	/// pattern gives 0 and is not created.
	/// </summary>
	public int ReleaseIngridientsCount()
	{
		if (ingridientsPattern == null)
		{
			return 0;
		}
		int num = 0;
		for (int i = 0; i < ingridientsPattern.GetLength(0); i++)
		{
			for (int j = 0; j < ingridientsPattern.GetLength(1); j++)
			{
				if (ingridientsPattern[i, j].Contains("3|"))
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Sums the cell values rather than counting non-zero cells, so cells holding 2 and 3 give 5. A
	/// null grid is first replaced by an all-zero one, and the result is then 0.
	/// </summary>
	public int GumsInGumJarsCount()
	{
		if (fireflyPattern == null)
		{
			InitFirefliesPattern();
		}
		int num = 0;
		for (int i = 0; i < fireflyPattern.GetLength(0); i++)
		{
			for (int j = 0; j < fireflyPattern.GetLength(1); j++)
			{
				num += fireflyPattern[i, j];
			}
		}
		return num;
	}

	/// <summary>
	/// Counts cells containing "1|". Unlike ReleaseIngridientsCount, it creates an empty pattern,
	/// and with it an empty ingredientsOnTurnsPercents list, when none exists.
	/// </summary>
	public int LoweringIngridientsCount()
	{
		if (ingridientsPattern == null)
		{
			InitIngridientPattern();
		}
		int num = 0;
		for (int i = 0; i < ingridientsPattern.GetLength(0); i++)
		{
			for (int j = 0; j < ingridientsPattern.GetLength(1); j++)
			{
				if (ingridientsPattern[i, j].Contains("1|"))
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// True when any cell text contains "out" or the character "1" (a plain substring test) or,
	/// failing that, when ingredientsOnTurnsPercents has at least one entry.
	/// </summary>
	public bool IngridientsContainsLowering()
	{
		if (ingridientsPattern != null)
		{
			for (int i = 0; i < ingridientsPattern.GetLength(0); i++)
			{
				for (int j = 0; j < ingridientsPattern.GetLength(1); j++)
				{
					if (ingridientsPattern[i, j].Contains("out") || ingridientsPattern[i, j].Contains("1"))
					{
						return true;
					}
				}
			}
		}
		return ingredientsOnTurnsPercents != null && ingredientsOnTurnsPercents.Count > 0;
	}

	/// <summary>
	/// Blanks every cell that IngridientsContainsLowering would match. Where the text holds "1",
	/// the same colorPattern cell is also set to -1, the default InitColorPattern uses, so
	/// colorPattern must exist whenever such a cell does. Resetting ingredientsOnTurnsPercents to
	/// an empty list makes IngridientsContainsLowering return false afterwards.
	/// </summary>
	public void IngridientsClearLowering()
	{
		if (ingridientsPattern == null)
		{
			InitIngridientPattern();
		}
		for (int i = 0; i < ingridientsPattern.GetLength(0); i++)
		{
			for (int j = 0; j < ingridientsPattern.GetLength(1); j++)
			{
				if (ingridientsPattern[i, j].Contains("out") || ingridientsPattern[i, j].Contains("1"))
				{
					if (ingridientsPattern[i, j].Contains("1"))
					{
						colorPattern[i, j] = -1;
					}
					ingridientsPattern[i, j] = "";
				}
			}
		}
		ingredientsOnTurnsPercents = new List<int>();
	}

	/// <summary>
	/// Substring test for "3" anywhere in a cell; a null pattern gives false.
	/// </summary>
	public bool IngridientsContainsBees()
	{
		if (ingridientsPattern != null)
		{
			for (int i = 0; i < ingridientsPattern.GetLength(0); i++)
			{
				for (int j = 0; j < ingridientsPattern.GetLength(1); j++)
				{
					if (ingridientsPattern[i, j].Contains("3"))
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Blanks every cell containing "3" and sets the matching colorPattern cell to -1, so
	/// colorPattern must be non-null when any such cell exists. A missing ingredient pattern is
	/// created empty first.
	/// </summary>
	public void IngridientsClearBees()
	{
		if (ingridientsPattern == null)
		{
			InitIngridientPattern();
		}
		for (int i = 0; i < ingridientsPattern.GetLength(0); i++)
		{
			for (int j = 0; j < ingridientsPattern.GetLength(1); j++)
			{
				if (ingridientsPattern[i, j].Contains("3"))
				{
					colorPattern[i, j] = -1;
					ingridientsPattern[i, j] = "";
				}
			}
		}
	}

	/// <summary>
	/// Modifier value 6 is the only one checked; ModifyersClearIceCream and IceCreamModifyersCount
	/// use the same value.
	/// </summary>
	public bool ModifyersContainsIceCream()
	{
		if (modifiersPattern != null)
		{
			for (int i = 0; i < modifiersPattern.GetLength(0); i++)
			{
				for (int j = 0; j < modifiersPattern.GetLength(1); j++)
				{
					if (modifiersPattern[i, j] == 6)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Creates an all-zero modifiersPattern when none exists, then resets every 6 to 0.
	/// </summary>
	public void ModifyersClearIceCream()
	{
		if (modifiersPattern == null)
		{
			InitModifyersPattern();
		}
		for (int i = 0; i < modifiersPattern.GetLength(0); i++)
		{
			for (int j = 0; j < modifiersPattern.GetLength(1); j++)
			{
				if (modifiersPattern[i, j] == 6)
				{
					modifiersPattern[i, j] = 0;
				}
			}
		}
	}

	public int IceCreamModifyersCount()
	{
		if (modifiersPattern == null)
		{
			InitModifyersPattern();
		}
		int num = 0;
		for (int i = 0; i < modifiersPattern.GetLength(0); i++)
		{
			for (int j = 0; j < modifiersPattern.GetLength(1); j++)
			{
				if (modifiersPattern[i, j] == 6)
				{
					num++;
				}
			}
		}
		return num;
	}

	public TeleportObjectData GetTeleportByIn(IPoint pos)
	{
		return teleportsData.FirstOrDefault((TeleportObjectData a) => a.In == pos);
	}

	public TeleportObjectData GetTeleportByOut(IPoint pos)
	{
		return teleportsData.FirstOrDefault((TeleportObjectData a) => a.Out == pos);
	}

	/// <summary>
	/// Searches entry points first and falls back to exit points only when that fails. So if one
	/// teleport's In and another's Out share a position, the In match wins. Returns null when
	/// neither matches.
	/// </summary>
	public TeleportObjectData GetTeleport(IPoint pos)
	{
		TeleportObjectData teleportObjectData = GetTeleportByIn(pos);
		if (teleportObjectData == null)
		{
			teleportObjectData = GetTeleportByOut(pos);
		}
		return teleportObjectData;
	}

	/// <summary>
	/// Replaces the ingredient grid with empty strings and also resets ingredientsOnTurnsPercents,
	/// so calling it discards both.
	/// </summary>
	public void InitIngridientPattern()
	{
		ingridientsPattern = InitStringGrid();
		ingredientsOnTurnsPercents = new List<int>();
	}

	/// <summary>
	/// Fills with -1 rather than 0; the ingredient and donut clear helpers write the same -1 into
	/// cleared cells.
	/// </summary>
	public void InitColorPattern()
	{
		colorPattern = InitNumberGrid(-1);
	}

	public void InitTilesPattern()
	{
		tilesPattern = InitNumberGrid();
	}

	/// <summary>
	/// Fills with 1, so every cell is present for IsFieldPresent and counted by CellCount.
	/// </summary>
	public void InitFieldPattern()
	{
		fieldPattern = InitNumberGrid(1);
	}

	public void InitFlowerbedPattern()
	{
		flowerbedPattern = InitStringGrid();
	}

	/// <summary>
	/// Cells start null, the value GetJarData leaves for cells without a jar and JarDataToString
	/// writes as "N".
	/// </summary>
	public void InitJarData()
	{
		jarData = new JarObjectData[12, 9];
	}

	public void InitWallsData()
	{
		wallsData = new WallObjectData[12, 9];
	}

	public void InitUndertilesPattern()
	{
		undertilePattern = InitStringGrid();
	}

	public void InitModifyersPattern()
	{
		modifiersPattern = InitNumberGrid();
	}

	public void InitFirefliesPattern()
	{
		fireflyPattern = InitNumberGrid();
	}

	public void InitSpecialsPattern()
	{
		specialsPattern = InitNumberGrid();
	}

	public void InitOwlSpecialsTarget()
	{
		owlSpecialsTarget = InitNumberGrid();
	}

	/// <summary>
	/// Parses 9 newline-separated rows of 12 comma-separated values into array[column, row],
	/// turning empty entries into 0. Extra rows or values, such as GridToString's trailing commas
	/// and newline, are ignored, but fewer than 9 rows or 12 values throws
	/// IndexOutOfRangeException. Example: a 3 in the second value of the second line lands at [1,
	/// 1].
	/// </summary>
	protected int[,] GridNumbersByString(string text)
	{
		int[,] array = new int[12, 9];
		string[] array2 = text.Split('\n');
		for (int i = 0; i < 9; i++)
		{
			string[] array3 = array2[i].Split(',');
			for (int j = 0; j < 12; j++)
			{
				array[j, i] = (string.IsNullOrEmpty(array3[j]) ? 0 : CommonUtils.GetInt(array3[j]));
			}
		}
		return array;
	}

	/// <summary>
	/// Removes all whitespace first, including any inside cell text, then reads one pipe-separated
	/// run row by row. Entry n goes to column n % 12, row n / 12, so entry 13 lands at [1, 1]. At
	/// least 108 entries are needed; a trailing pipe, as JarDataToString writes, only adds an
	/// unused 109th.
	/// </summary>
	protected string[,] GridStringByStringWithoutNewLine(string text)
	{
		string[,] array = new string[12, 9];
		text = Regex.Replace(text, "\\s+", string.Empty);
		string[] item = text.Split(new string[1] { "|" }, StringSplitOptions.None);
		for (int i = 0; i < 12; i++)
		{
			for (int j = 0; j < 9; j++)
			{
				string text2 = item[j * 12 + i];
				array[i, j] = text2;
			}
		}
		return array;
	}

	/// <summary>
	/// Same row and column layout as GridNumbersByString, but each entry is kept as raw text, empty
	/// strings included.
	/// </summary>
	protected string[,] GridStringByString(string text)
	{
		string[,] array = new string[12, 9];
		string[] array2 = text.Split('\n');
		for (int i = 0; i < 9; i++)
		{
			string[] array3 = array2[i].Split(',');
			for (int j = 0; j < 12; j++)
			{
				array[j, i] = array3[j];
			}
		}
		return array;
	}

	/// <summary>
	/// Parses each non-empty "type|level" cell with int.Parse. As a side effect it replaces
	/// flowerbedColors with the distinct Color values of the parsed cells, in the order first met
	/// while scanning column by column.
	/// </summary>
	protected FlowerbedObjectData[,] GetFlowerbedData(string[,] pattern)
	{
		flowerbedColors = new List<int>();
		int length = pattern.GetLength(0);
		int length2 = pattern.GetLength(1);
		FlowerbedObjectData[,] array = new FlowerbedObjectData[length, length2];
		for (int i = 0; i < length; i++)
		{
			for (int j = 0; j < length2; j++)
			{
				if (!string.IsNullOrEmpty(pattern[i, j]))
				{
					string[] array2 = pattern[i, j].Split(new string[1] { "|" }, StringSplitOptions.None);
					array[i, j] = new FlowerbedObjectData();
					array[i, j].type = int.Parse(array2[0]);
					array[i, j].level = int.Parse(array2[1]);
					int item = (int)array[i, j].Color;
					if (!flowerbedColors.Contains(item))
					{
						flowerbedColors.Add(item);
					}
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Expects "|"-separated entries of six ":"-separated integers: type:count:x:y:width:height.
	/// For example, "2:5:1:3:2:2" gives a blanket at (1, 3) sized 2 by 2, keyed by ChipColor 2.
	/// Dictionary.Add throws on a repeated type, and an empty string still yields one empty entry,
	/// which int.Parse rejects.
	/// </summary>
	protected Dictionary<ChipColor,BlanketObjectData> GetBlanketsData(string pattern)
	{
		Dictionary<ChipColor,BlanketObjectData> dictionary = new Dictionary<ChipColor,BlanketObjectData>();
		string[] array = pattern.Split('|');
		foreach (string text in array)
		{
			string[] array2 = text.Split(':');
			BlanketObjectData blanketObjectData = new BlanketObjectData();
			blanketObjectData.type = int.Parse(array2[0]);
			blanketObjectData.count = int.Parse(array2[1]);
			blanketObjectData.position = new IPoint(int.Parse(array2[2]), int.Parse(array2[3]));
			blanketObjectData.size = new UnityEngine.Vector2(int.Parse(array2[4]), int.Parse(array2[5]));
			dictionary.Add((ChipColor)blanketObjectData.type, blanketObjectData);
		}
		return dictionary;
	}

	/// <summary>
	/// Inverse of GetBlanketsData: writes six colon-separated fields per blanket, joins the
	/// blankets with "|" and drops the final separator. An empty dictionary gives an empty string.
	/// </summary>
	protected string BlanketsDataToString(Dictionary<ChipColor,BlanketObjectData> data)
	{
		string text = "";
		foreach (BlanketObjectData value in data.Values)
		{
			text += string.Format("{0}:{1}:{2}:{3}:{4}:{5}|", value.type, value.count, value.position.X, value.position.Y, value.size.x, value.size.y);
		}
		if (!string.IsNullOrEmpty(text))
		{
			return text.Remove(text.Length - 1);
		}
		return text;
	}

	/// <summary>
	/// Each non-zero cell lists its generating types as decimal digits split by GetNumbers; zero
	/// cells stay null.
	/// </summary>
	protected JarObjectData[,] GetJarData(int[,] set)
	{
		int length = set.GetLength(0);
		int length2 = set.GetLength(1);
		JarObjectData[,] array = new JarObjectData[length, length2];
		for (int i = 0; i < length; i++)
		{
			for (int j = 0; j < length2; j++)
			{
				if (set[i, j] != 0)
				{
					array[i, j] = new JarObjectData();
					array[i, j].generatingTypes = GetNumbers(set[i, j]);
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Splits a number into decimal digits from the least significant upward: 352 gives [2, 5, 3],
	/// and 0 gives [0].
	/// </summary>
	protected List<int> GetNumbers(int value)
	{
		List<int> list = new List<int>();
		list.Add(value % 10);
		value /= 10;
		if (value > 0)
		{
			list.AddRange(GetNumbers(value));
		}
		return list;
	}

	/// <summary>
	/// Each non-empty cell holds colon-separated ints and skips "N" entries; a cell left with no
	/// numbers stays null. For example, "1:N:4" gives [1, 4], while "N" gives null.
	/// </summary>
	protected JarObjectData[,] GetJarData(string[,] set)
	{
		int length = set.GetLength(0);
		int length2 = set.GetLength(1);
		JarObjectData[,] array = new JarObjectData[length, length2];
		for (int i = 0; i < length; i++)
		{
			for (int j = 0; j < length2; j++)
			{
				if (!string.IsNullOrEmpty(set[i, j]))
				{
					string[] array2 = set[i, j].Split(':');
					List<int> list = new List<int>();
					for (int k = 0; k < array2.Length; k++)
					{
						if (!(array2[k] == "N"))
						{
							list.Add(int.Parse(array2[k]));
						}
					}
					if (list.Count != 0)
					{
						array[i, j] = new JarObjectData();
						array[i, j].generatingTypes = list;
					}
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Writes cells row by row, each as its generating types joined with ":" or as "N" for a null
	/// cell, and ends every cell with "|". This is the flat layout GridStringByStringWithoutNewLine
	/// reads, whose cells GetJarData(string[,]) then parses.
	/// </summary>
	protected string JarDataToString(JarObjectData[,] data)
	{
		string text = "";
		for (int i = 0; i < data.GetLength(1); i++)
		{
			for (int j = 0; j < data.GetLength(0); j++)
			{
				if (data[j, i] != null)
				{
					string text2 = "";
					data[j, i].generatingTypes.ForEach(delegate(int gem)
					{
						text2 = text2 + gem + ":";
					});
					text2 = text2.Remove(text2.Length - 1);
					text += text2;
				}
				else
				{
					text += "N";
				}
				text += "|";
			}
		}
		return text;
	}

	/// <summary>
	/// Cells hold pipe-separated integers: flags, horizontal level, vertical level. Flag bit 4
	/// takes the vertical level from the third field and bit 2 the horizontal level from the
	/// second; an unset bit forces that level to 0. So "6|1|2|0" gives level_hor 1 and level_vert
	/// 2, while "2|1|2|0" gives level_hor 1 and level_vert 0.
	/// </summary>
	protected WallObjectData[,] GetWallsData(string[,] pattern)
	{
		int length = pattern.GetLength(0);
		int length2 = pattern.GetLength(1);
		WallObjectData[,] array = new WallObjectData[length, length2];
		for (int i = 0; i < length; i++)
		{
			for (int j = 0; j < length2; j++)
			{
				if (!string.IsNullOrEmpty(pattern[i, j]))
				{
					string[] array2 = pattern[i, j].Split('|');
					int[] array3 = new int[array2.Length];
					for (int k = 0; k < array2.Length; k++)
					{
						array3[k] = int.Parse(array2[k]);
					}
					bool flag = (array3[0] & 4) == 4;
					bool flag2 = (array3[0] & 2) == 2;
					int level_vert = ((!flag) ? 0 : array3[2]);
					int level_hor = ((!flag2) ? 0 : array3[1]);
					array[i, j] = new WallObjectData();
					array[i, j].level_vert = level_vert;
					array[i, j].level_hor = level_hor;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Reverse of GetWallsData: rebuilds the flag bits from IsHorizontal (2) and IsVertical (4) and
	/// writes four pipe fields ending in a fixed 0. Cells are laid out as 9 lines of 12
	/// comma-terminated entries with null cells left empty, the layout GridStringByString reads.
	/// </summary>
	protected string WallsDataToString(WallObjectData[,] data)
	{
		string text = "";
		for (int i = 0; i < data.GetLength(1); i++)
		{
			for (int j = 0; j < data.GetLength(0); j++)
			{
				if (data[j, i] != null)
				{
					UnityEngine.Debug.Log(j + "  " + i);
					string text2 = "";
					int num = 0;
					if (data[j, i].IsHorizontal)
					{
						num |= 2;
					}
					if (data[j, i].IsVertical)
					{
						num |= 4;
					}
					UnityEngine.Debug.Log(num);
					text2 = text2 + "" + num + "|" + data[j, i].level_hor + "|" + data[j, i].level_vert + "|0";
					text += text2;
				}
				text += ",";
			}
			text += "\n";
		}
		return text;
	}

	/// <summary>
	/// Non-empty cells go through IngredientObjectData.FromString; null or empty cells stay null.
	/// </summary>
	protected IngredientObjectData[,] GetIngredientData(string[,] pattern)
	{
		int length = pattern.GetLength(0);
		int length2 = pattern.GetLength(1);
		IngredientObjectData[,] array = new IngredientObjectData[length, length2];
		for (int i = 0; i < length; i++)
		{
			for (int j = 0; j < length2; j++)
			{
				if (!string.IsNullOrEmpty(pattern[i, j]))
				{
					array[i, j] = IngredientObjectData.FromString(pattern[i, j]);
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Splits on "|" and gives every parsed teleport a newly reserved id plus the OnTeleportDestroy
	/// callback, so destroying it frees the id for reuse. The out list is always a new one.
	/// </summary>
	protected void GetTeleportsData(string pattern, out List<TeleportObjectData> data)
	{
		data = new List<TeleportObjectData>();
		string[] array = pattern.Split('|');
		foreach (string text in array)
		{
			TeleportObjectData teleportObjectData = TeleportObjectData.FromString(text);
			teleportObjectData.id = GetFreeTeleportId();
			teleportObjectData.OnDestroy = OnTeleportDestroy;
			data.Add(teleportObjectData);
		}
	}

	/// <summary>
	/// Writes 9 lines of 12 values, each value followed by a comma and each line by a newline, the
	/// layout GridNumbersByString and GridStringByString parse. A null string cell is written as
	/// empty.
	/// </summary>
	protected string GridToString<T>(T[,] grid)
	{
		string text = "";
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 12; j++)
			{
				text = text + grid[j, i] + ",";
			}
			text += "\n";
		}
		return text;
	}

	/// <summary>
	/// Null or empty text gives IPoint.NAN. RemoveEmptyEntries drops empty pieces, so "3,,5" still
	/// yields two pieces for CommonUtils.GetInt.
	/// </summary>
	protected IPoint GetPositionByStringComma(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return IPoint.NAN;
		}
		string[] array = text.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
		int x = CommonUtils.GetInt(array[0]);
		int y = CommonUtils.GetInt(array[1]);
		return new IPoint(x, y);
	}

	/// <summary>
	/// Cells start as "" rather than null, so the Contains calls made on ingredient cells never
	/// meet null.
	/// </summary>
	protected string[,] InitStringGrid()
	{
		string[,] array = new string[12, 9];
		for (int i = 0; i < array.GetLength(0); i++)
		{
			for (int j = 0; j < array.GetLength(1); j++)
			{
				array[i, j] = "";
			}
		}
		return array;
	}

	protected int[,] InitNumberGrid(int defaultValue = 0)
	{
		int[,] array = new int[12, 9];
		for (int i = 0; i < array.GetLength(0); i++)
		{
			for (int j = 0; j < array.GetLength(1); j++)
			{
				array[i, j] = defaultValue;
			}
		}
		return array;
	}

	/// <summary>
	/// Checks each blanket in blanketsList as a half-open rectangle: columns X to X + width - 1 and
	/// rows Y to Y + height - 1. A blanket at (2, 3) sized 2 by 1 covers (2, 3) and (3, 3) only.
	/// Sizes are truncated to int, and a null list means no collision.
	/// </summary>
	public bool CheckBlanketsPatternCollision(int col, int row)
	{
		if (blanketsList == null)
		{
			return false;
		}
		foreach (BlanketObjectData blanketsDatum in blanketsList)
		{
			if (col >= blanketsDatum.position.X && col < blanketsDatum.position.X + (int)blanketsDatum.size.x && row >= blanketsDatum.position.Y && row < blanketsDatum.position.Y + (int)blanketsDatum.size.y)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Columns from 12 and rows from 9 upward are absent. With no fieldPattern every in-range cell
	/// is present; otherwise any value above 0 is.
	/// </summary>
	public bool IsFieldPresent(int col, int row)
	{
		if (col >= 12 || row >= 9)
		{
			return false;
		}
		return fieldPattern == null || fieldPattern[col, row] > 0;
	}

	/// <summary>
	/// Returns the lowest positive id not in use and reserves it at once; with 1, 2 and 4 in use it
	/// returns 3. An id becomes free again only after OnTeleportDestroy removes it.
	/// </summary>
	public int GetFreeTeleportId()
	{
		if (usedTeleportsIds == null)
		{
			usedTeleportsIds = new List<int>();
		}
		int i;
		for (i = 1; usedTeleportsIds.Contains(i); i++)
		{
		}
		usedTeleportsIds.Add(i);
		return i;
	}

	/// <summary>
	/// Frees an id for GetFreeTeleportId. Removing an id that is not reserved changes nothing.
	/// </summary>
	public void OnTeleportDestroy(int id)
	{
		usedTeleportsIds.Remove(id);
	}

	/// <summary>
	/// Counts cells holding 26 and weighs each one as 9, so two such cells give 18; a null
	/// colorPattern gives 0.
	/// </summary>
	public int GetDonutsCount()
	{
		if (colorPattern == null)
		{
			return 0;
		}
		int num = 0;
		for (int i = 0; i < colorPattern.GetLength(0); i++)
		{
			for (int j = 0; j < colorPattern.GetLength(1); j++)
			{
				if (colorPattern[i, j] == 26)
				{
					num++;
				}
			}
		}
		return num * 9;
	}

	public bool HaveDonutBoxes()
	{
		return GetDonutsCount() != 0;
	}

	/// <summary>
	/// Tests with Common.IsDonutBox rather than the value 26, so every cell it accepts, not only
	/// those GetDonutsCount counts, is reset to -1.
	/// </summary>
	public void ClearDonutBoxes()
	{
		if (colorPattern == null)
		{
			return;
		}
		for (int i = 0; i < colorPattern.GetLength(0); i++)
		{
			for (int j = 0; j < colorPattern.GetLength(1); j++)
			{
				if (Common.IsDonutBox(colorPattern[i, j]))
				{
					colorPattern[i, j] = -1;
				}
			}
		}
	}

	/// <summary>
	/// For a donut-box cell, looks for the value 26 at (x, y), (x - 1, y), (x - 1, y - 1) and (x, y
	/// - 1), in that order. It returns IPoint.NAN when none matches or the cell is not a donut box.
	/// The x &gt; 0 and y &gt; 0 guards keep edge cells inside the array.
	/// </summary>
	public IPoint GetDonutBoxRoot(int x, int y)
	{
		if (colorPattern != null && Common.IsDonutBox(colorPattern[x, y]))
		{
			if (colorPattern[x, y] == 26)
			{
				return new IPoint(x, y);
			}
			if (x > 0 && colorPattern[x - 1, y] == 26)
			{
				return new IPoint(x - 1, y);
			}
			if (x > 0 && y > 0 && colorPattern[x - 1, y - 1] == 26)
			{
				return new IPoint(x - 1, y - 1);
			}
			if (y > 0 && colorPattern[x, y - 1] == 26)
			{
				return new IPoint(x, y - 1);
			}
		}
		return IPoint.NAN;
	}
}
