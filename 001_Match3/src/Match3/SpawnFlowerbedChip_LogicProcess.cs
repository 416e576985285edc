/*
 * Replaces the chip in a target cell with a normal chip of the given colour after 0.68 seconds.
 * The constructor freezes the current chip and protects it from hits at once, and DoOnEnter starts
 * the timer. DoOnExit releases those states, swaps in the new chip and queues an automatic match
 * check. The visual process uses the same timer duration.
 */
using System.Collections.Generic;
using Weldavo.Core;
using UnityEngine;

namespace Match3
{
	public class SpawnFlowerbedChip_LogicProcess : LogicProcessBase
	{
		private readonly Cell targetCell;
		private readonly Cell startCell;
		private readonly ChipColor color;
		private readonly Chip targetChip;
		public SpawnFlowerbedChip_LogicProcess(Cell startCell, Cell targetCell, ChipColor color)
		{
			this.targetCell = targetCell;
			this.startCell = startCell;
			this.color = color;
			targetChip = targetCell.Chip;
			// targetCell must hold a chip when the process is built. Each Add here is paired with
			// a Remove in DoOnExit.
			targetChip.States.Freezed.Add();
			targetChip.States.ProtectedFromHit.Add();
		}
		
		protected override void DoOnEnter()
		{
			float animTime = 0.68f;
			
			SetTimer(animTime);
		}

		protected override void DoOnExit()
		{
			
			targetChip.States.Freezed.Remove();
			targetChip.States.ProtectedFromHit.Remove();
			
			// The old chip is destroyed only if the cell still holds one.
			if (targetCell.Chip != null)
				M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChip_LogicProcess(targetCell));
			
			Chip newChip = LogicFactory.CreateChipNormalOfColor(color, targetCell);
			
			M3Core.Instance.ProcessManager.StartLogicProcess(new AddChipToCell_LogicProcess(targetCell, newChip));
			
			M3Core.Instance.MatchManager.NeedCheckMatchReasons.Add(new MatchReason_AutoMatch(new CheckMatchesCondition_True()));
			M3Core.Instance.OnGridStableManagers.OnFlowerbedChipSpawned();
		}

		protected override VisualProcessBase CreateVisualProcess()
		{
			return new SpawnFlowerbedChip_VisualProcess(startCell.Pos, targetCell.Pos, color, targetChip, ProcessTimer.Duration);
		}
	}
}
