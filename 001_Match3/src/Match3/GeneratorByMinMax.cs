/*
 * Keeps the count of each tracked chip kind (block, cookie, licorice, gum, ice cream, owl) near
 * level-defined min/max bounds by deciding at random, spawn by spawn, whether a chip of that kind
 * should appear. Each kind has a target in _need. The first target is drawn between min and max,
 * minus the pieces the level places up front; later targets are recalculated from the current grid
 * after SetNeedUpdateFlag is called. CheckCreateByMinMax weighs the shortfall against the number
 * of empty cells, so the needed chips are spread over refills rather than made all at once.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using UnityEngine;

namespace Match3
{
	public class GeneratorByMinMax
	{
		/// <summary>
		/// Numeric piece codes for each kind, used to look up how many of that kind the level
		/// places up front.
		/// </summary>
		private readonly Dictionary<MinMaxType, int>          _modifiers;
		private readonly Dictionary<MinMaxType, MinMaxParam>  _minMaxData;
		/// <summary>
		/// Target count per kind, compared against the live count in CheckCreateByMinMax.
		/// </summary>
		private readonly Dictionary<MinMaxType, int>          _need;


		/// <summary>
		/// Set by SetNeedUpdateFlag and cleared by the next recalculation, so targets are redrawn
		/// at most once per flag.
		/// </summary>
		private bool                                          _needUpdate;
		/// <summary>
		/// Set to 0 in the constructor and readonly, so CheckCreateByMinMax uses the free cell
		/// count as is.
		/// </summary>
		private readonly int                                  _emptyCellsCount;


		public GeneratorByMinMax(ILevelStructure levelStructure)
		{
			_modifiers                   = new Dictionary<MinMaxType, int>();
			_modifiers[MinMaxType.BLOCK] = 2;
			_modifiers[MinMaxType.COOKIE] = 8;
			_modifiers[MinMaxType.LICORICE] = 13;
			_modifiers[MinMaxType.GUM] = 20;
			_modifiers[MinMaxType.ICE_CREAM] = 6;
			_modifiers[MinMaxType.OWL] = 11;

			_minMaxData                 = new Dictionary<MinMaxType, MinMaxParam>();
			_minMaxData[MinMaxType.BLOCK] = new MinMaxParam(levelStructure.GetBlockMin(), levelStructure.GetBlockMax());
			_minMaxData[MinMaxType.COOKIE] = new MinMaxParam(levelStructure.GetCookieMin(), levelStructure.GetCookieMax());
			_minMaxData[MinMaxType.LICORICE] = new MinMaxParam(levelStructure.GetLicoriceMin(), levelStructure.GetLicoriceMax());
			_minMaxData[MinMaxType.GUM] = new MinMaxParam(levelStructure.GetGumMin(), levelStructure.GetGumMax());
			_minMaxData[MinMaxType.ICE_CREAM] = new MinMaxParam(levelStructure.GetIceCreamMin(), levelStructure.GetIceCreamMax());
			_minMaxData[MinMaxType.OWL] = new MinMaxParam(levelStructure.GetOwlMin(), levelStructure.GetOwlMax());

			_emptyCellsCount = 0;

			_need                         = new Dictionary<MinMaxType, int>();
			InitializeNeedValuesForAll(levelStructure);
		}


		public void SetNeedUpdateFlag()
		{
			_needUpdate = true;
		}

		/// <summary>
		/// Returns true with probability shortfall / free cells. Example: a target of 3 with 1 on
		/// the grid and 10 empty cells gives 2/10, so a random 0.15 creates a chip and 0.35 does
		/// not. A zero shortfall never creates one.
		/// </summary>
		public bool CheckCreateByMinMax(Grid grid, MinMaxType type)
		{
			if (_needUpdate)
			{
				RecalculateNeedValues(grid);
			}

			int chipTypeCount = CountChips(grid, type);
			int freeCellsCount = GetFreeCellsCount(grid);
			int totalFreeCellsCount = freeCellsCount - _emptyCellsCount;
			int chipsNeedCount = Math.Max(0, _need[type] - chipTypeCount);
			float targetFreeCellProportion = (float)M3Core.Instance.Random.NextDouble();
			bool needCreate = chipsNeedCount > 0 && targetFreeCellProportion < (chipsNeedCount/((float)totalFreeCellsCount));
			return needCreate;
		}


		private void InitializeNeedValuesForAll(ILevelStructure levelStructure)
		{
			_needUpdate = false;

			foreach (var pair in _minMaxData)
			{
				var type = pair.Key;
				int minNum = GetMin(type);
				int maxNum = GetMax(type);

				// For a random value below 1 the draw covers min to max inclusive. Example: min 2,
				// max 5 and random 0.6 give floor(4 * 0.6) = 2, so the draw is 4; with 1
				// predefined piece the target is 3, and it never goes below 0.
				double randomValue = M3Core.Instance.Random.NextDouble();
				int recalculatedMinNumProbablyNonClampedVal = minNum + (int) Math.Floor((1 + maxNum - minNum)*randomValue);
				int countPredefinedModifiersOfType = levelStructure.GetPredefinedCount(_modifiers[type]);
				int minNumNotAccountedPredefinedBlocks = Math.Max(0, recalculatedMinNumProbablyNonClampedVal - countPredefinedModifiersOfType);

				_need[type] = minNumNotAccountedPredefinedBlocks;
			}
		}

		private void RecalculateNeedValues(Grid grid)
		{
			_needUpdate = false;

			foreach (var pair in _minMaxData)
			{
				RecalculateNeedValue(grid, pair.Key);
			}
		}

		/// <summary>
		/// Sets the target to the current count, plus one with probability (max - count) / (max -
		/// min + 1). Example: min 2, max 5 and 3 on the grid give 2/4 = 0.5. At or above max the
		/// proportion is not positive, so no extra chip is asked for.
		/// </summary>
		private void RecalculateNeedValue(Grid grid, MinMaxType type)
		{
			int chipTypeCount = CountChips(grid, type);
			int minNum = GetMin(type);
			int maxNum = GetMax(type);

			double randomValue = M3Core.Instance.Random.NextDouble();
			float targetProportion = (maxNum - chipTypeCount) / ((float)(maxNum-minNum+1));
			_need[type] = chipTypeCount + (randomValue < targetProportion ? 1 : 0);
		}

		private int GetMin(MinMaxType type)
		{
			return GetMinMaxData(type).Min;
		}

		private int GetMax(MinMaxType type)
		{
			return GetMinMaxData(type).Max;
		}

		private MinMaxParam GetMinMaxData(MinMaxType type)
		{
			if (!_minMaxData.TryGetValue(type, out var chipData))
			{
				Debug.LogError("GeneratorByMinMax.CheckCreateByMinMax() : Unknown type: " + type);
				return null;
			}

			return chipData;
		}

		/// <summary>
		/// Each kind is counted by a chip property flag: ice cream maps to HasArrow and owl to
		/// HasPetard, matching the flags the generators set.
		/// </summary>
		private int CountChips(Grid grid, MinMaxType type)
		{
			switch (type)
			{
				case MinMaxType.BLOCK:
					return grid.CountChipsByFunc(chip => chip.Properties.HasBlock);
				case MinMaxType.COOKIE:
					return grid.CountChipsByFunc(chip => chip.Properties.HasCookie);
				case MinMaxType.LICORICE:
					return grid.CountChipsByFunc(chip => chip.Properties.IsLicorice);
				case MinMaxType.GUM:
					return grid.CountChipsByFunc(chip => chip.Properties.HasGum);
				case MinMaxType.ICE_CREAM:
					return grid.CountChipsByFunc(chip => chip.Properties.HasArrow);
				case MinMaxType.OWL:
					return grid.CountChipsByFunc(chip => chip.Properties.HasPetard);
				default:
					Debug.LogError("GeneratorByMinMax.CountChips() : Unknown type: " + type);
					return 0;
			}
		}

		/// <summary>
		/// Counts cells that exist but hold no chip; cells missing from the grid are not counted.
		/// </summary>
		private int GetFreeCellsCount(Grid grid)
		{
			int retValue = 0;
			for (int i = 0; i < grid.Width; i++)
			{
				for (int j = 0; j < grid.Height; j++)
				{
					Cell cell = grid.GetCellSafe(i, j);
					if (null != cell && null == cell.Chip)
					{
						retValue++;
					}
				}
			}

			return retValue;
		}
		
		
		/// <summary>
		/// Counts level positions whose field value is 0 or less.
		/// </summary>
		private int GetEmptyCellsCount(ILevelStructure levelStructure)
		{
			int retValue = 0;
			for (int i = 0; i < levelStructure.GetWidth(); i++)
			{
				for (int j = 0; j < levelStructure.GetHeight(); j++)
				{
					int cellType = levelStructure.GetFieldValue(i, j);
					if (cellType <= 0)
					{
						retValue++;
					}
				}
			}

			return retValue;
		}
	}



	/// <summary>
	/// Immutable min/max pair for one tracked kind.
	/// </summary>
	public class MinMaxParam
	{
		public readonly int Min;
		public readonly int Max;

		public MinMaxParam(int min, int max)
		{
			Min = min;
			Max = max;
		}
	}
}
