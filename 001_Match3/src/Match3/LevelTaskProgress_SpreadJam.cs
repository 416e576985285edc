/*
 * Goal of covering every destroyable cell with jam. Its start count comes from the board rather
 * than the level data. The jam already placed is subtracted at once, and each later spread lowers
 * the count by one through a logic process.
 */
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
	public sealed class LevelTaskProgress_SpreadJam : LevelTaskProgressBase
	{
		public LevelTaskProgress_SpreadJam(GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
		{
			// Both counters are reduced by the jam already on the board: with 36 cells to cover
			// and 10 already jammed, progress starts at 10/36.
			var amount = GetAmountValue();
			Initialize(amount);

			var jamAmount = M3Core.Instance.JamManager.GetJamAmountForLevelTask();
			AmountChanged(-jamAmount);
			AmountWillBeChangedAfterAnim(-jamAmount);
		}

		public override void OnJamSpreaded()
		{
			// The one-cell change is queued as an immediate logic process rather than applied
			// directly here.
			M3Core.Instance.ProcessManager.StartLogicProcess(new ChangeLevelTaskValue_Immidiate_LogicProcess(this, -1));
		}

		public override TaskIconType GetTaskIconType()
		{
			return TaskIconType.SPREAD_JAM;
		}

		public override string GetTaskTextDescription()
		{
			return "LevelTaskTextDescription_SpreadJam";
		}

		public override string GetTaskProgressTextOnDefeat()
		{
			return "LeftToCollectLevelTask" + GetAmountValue();
		}

		public override PetardTargetSelectorBase GetPetardTargetSelector()
		{
			return new PetardTargetSelector_SpreadJam();
		}

		public override SpoonHighlightCheckerBase GetSpoonHighlightChecker()
		{
			return new SpoonHighlightChecker_SpreadJam(this);
		}

		protected override int GetAmountValue()
		{
			// Counts existing cells minus cells holding undestroyable chips; a negative result is
			// logged and treated as zero. The manually set jam value appears only in the log
			// message.
			var filledCellsCount = M3Core.Instance.Grid.GetAllExistingCells().Count;
			var undestroyableChipsCount = M3Core.Instance.Grid.CountChipsByFunc((chip) => chip.IsUndestroyable());
			var jamManuallySet = M3Core.Instance.JamManager.GetJamAmountForLevelTask();
			var result = filledCellsCount - undestroyableChipsCount;
			if (result < 0)
			{
				Debug.LogError("Existing cells count: " + result + " undestroyable: " + undestroyableChipsCount + " jamManuallyset: " + jamManuallySet);
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// For each existing cell, adds the blocker levels on a destroyable chip. It adds one more
		/// when the cell still lacks jam and its chip is absent or destroyable.
		/// </summary>
		public override int CalculateDestroyLeft()
		{
			int destroyLeft = 0;
			M3Core.Instance.Grid.GetAllExistingCells().Do(cell =>
			{
				if (cell.Chip != null && !cell.Chip.IsUndestroyable())
					destroyLeft += CalculateDestroyLeftForChip(cell.Chip);
				if (!M3Core.Instance.JamManager.JamExists(cell.Pos))
				{
					if (cell.Chip == null || !cell.Chip.IsUndestroyable())
						destroyLeft++;
				}
			});
			return destroyLeft;
		}
	}
}
