/*
 * Default board input. Double clicks go to debug cheats, clicks become select-then-swap moves, and
 * drags go straight to a swap check. Every swap attempt passes CheckSwap, which applies tutorial
 * limits, adjacency, chip and wall rules in a fixed order. Selection changes are made by starting
 * SetSelectedChip logic processes.
 */
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Match3 {
	public class InputStateCommon : InputStateBase {
		private readonly DoubleClickInput _doubleClickInput;
		private readonly SingleClickInput _singleClickInput;
		private readonly SwapInput _swapInput;

		public InputStateCommon() {
			_doubleClickInput = new DoubleClickInput(this);
			_singleClickInput = new SingleClickInput(this);
			_swapInput = new SwapInput(this);
		}
		public override void OnEnter() {
		}

		/// <summary>
		/// Every detector sees each press, so both clicks of a double click are also reported as
		/// single clicks.
		/// </summary>
		public override void OnUpdate() {
			UpdateCheatInput();
			_doubleClickInput.Update();
			_singleClickInput.Update();
			_swapInput.Update();
		}

		public override void OnExit() {
			// Leaving the state clears the selection, so a half-made swap does not carry into
			// another state.
			M3Core.Instance.ProcessManager.StartLogicProcess(new SetSelectedChip_LogicProcess(IPoint.NAN));
		}

		public override void OnDoubleClick(IPoint pos) {
			// Debug only: ignored unless cheats are on and no cheat chip picker is waiting.
			if (!Match3CheatHelper.IsCheatsEnabled || Match3CheatHelper.OnSelectChipAction != null) {
				return;
			}
			M3Core.Instance.ProcessManager.StartLogicProcess(new SetSelectedChip_LogicProcess(IPoint.NAN));
			var cell = M3Core.Instance.Grid.GetCellSafe(pos.X, pos.Y);
			if (cell == null) {
				return;
			}
			if (cell.Chip == null) {
				return;
			}
			// Left Shift pauses the editor before the other cheats run.
			if (Input.GetKey(KeyCode.LeftShift)) {
				Debug.Break();
			}
			// Destroying counts as a move through OnMoveMade, and the cell is hit as a hammer
			// trick in a group built by the tournament manager.
			if (Match3CheatHelper.IsDestroyByDblClickEnabled || Input.GetKey(KeyCode.LeftControl)) {
				M3Core.Instance.OnMoveMade();
				var group = new HitGroupInfo(HitReasonType.TrickHummer, pos);
				M3Core.Instance.TournamentManager.AddCellToGroup(cell, ref group);
				M3Core.Instance.ProcessManager.StartLogicProcess(new HitCell_LogicProcess(cell, new HitReasonTrickHammer(), group));
			}
			// Left Alt places dough on the cell, and it can combine with the Ctrl destroy.
			if (Input.GetKey(KeyCode.LeftAlt)) {
				M3Core.Instance.OnGridStableManagers.DoughManager.DBG_CreateDoughAt(cell);
			}
		}

		public override void OnSwap(IPoint pos1, IPoint pos2) {
			var res = CheckSwap(pos1, pos2);
			if (res == CheckSwapResult.CAN_SWAP) {
				DoSwap(pos1, pos2);
			}
			// The selection is cleared whether or not the swap went ahead.
			M3Core.Instance.ProcessManager.StartLogicProcess(new SetSelectedChip_LogicProcess(IPoint.NAN));
		}
		public override void OnSingleClick(IPoint pos) {
			// A pending cheat chip picker takes the click before any game logic.
			if (Match3CheatHelper.OnSelectChipAction != null) {
				Match3CheatHelper.OnSelectChipAction(pos);
				return;
			}
			if (M3Core.Instance.ChargingMechanismManager.IsFullChargedMechanism(pos)) {
				M3Core.Instance.InputManager.SetInputStateActivateChargingMechanism();
				return;
			}
			// While the tutorial blocks async moves, clicks are dropped as long as any logic
			// process exists.
			if (M3Core.Instance.TutorialManager.IsAsyncMoveBlocked && M3Core.Instance.ProcessManager.ProcessExists()) {
				return;
			}

			if (M3Core.Instance.InputManager.SelectedChip.IsNAN()) {
				SelectChip(pos);
			} else {
				var res = CheckSwap(M3Core.Instance.InputManager.SelectedChip, pos);
				if (res == CheckSwapResult.CAN_SWAP) {
					DoSwap(M3Core.Instance.InputManager.SelectedChip, pos);
					M3Core.Instance.ProcessManager.StartLogicProcess(new SetSelectedChip_LogicProcess(IPoint.NAN));
				} else if (res == CheckSwapResult.WALL_BETWEEN_EXISTS || res == CheckSwapResult.NOT_NEAR) {
					M3Core.Instance.ProcessManager.StartLogicProcess(new SetSelectedChip_LogicProcess(IPoint.NAN));
					SelectChip(pos);
				}
			}
		}

		void SelectChip(IPoint pos) {
			var curMove = M3Core.Instance.TutorialManager.CurMove;
			// During a scripted tutorial move, only its two cells may be selected, and tutorial UI
			// with no move allows none. Otherwise the method re-enters with NAN, which skips this
			// test and so ends after one step.
			if (pos != IPoint.NAN && (
				curMove != null && curMove.Pos1 != pos && curMove.Pos2 != pos ||
				curMove == null && M3Core.Instance.TutorialManager.IsUIShowing
				)
			) {
				SelectChip(IPoint.NAN);
				return;
			}
			var cell = M3Core.Instance.Grid.GetCellSafe(pos.X, pos.Y);
			if (cell != null) {
				if (cell.Chip != null) {
					if (cell.Chip.CanSwapNow()) {
						M3Core.Instance.ProcessManager.StartLogicProcess(new SetSelectedChip_LogicProcess(pos));
					}
				}
			}
		}

		void DoSwap(IPoint pos1, IPoint pos2) {
			// GetCell is enough here because both callers reach it only after CheckSwap returned
			// CAN_SWAP, which found both cells.
			var cell1 = M3Core.Instance.Grid.GetCell(pos1.X, pos1.Y);
			var cell2 = M3Core.Instance.Grid.GetCell(pos2.X, pos2.Y);
			M3Core.Instance.ProcessManager.StartLogicProcess(new SwapChip_LogicProcess(cell1, cell2, SwapReason.PLAYER));
		}

		CheckSwapResult CheckSwap(IPoint pos1, IPoint pos2) {
			var curMove = M3Core.Instance.TutorialManager.CurMove;
			// A scripted tutorial move allows only that exact Move, and tutorial UI with no move
			// allows no swap.
			if (curMove != null && curMove != new Move(pos1, pos2) ||
			    curMove == null && M3Core.Instance.TutorialManager.IsUIShowing) {
				return CheckSwapResult.CANT_SWAP_NOW;
			}
			if (curMove != null && curMove != new Move(pos1, pos2)) {
				return CheckSwapResult.CANT_SWAP_NOW;
			}
			if (M3Core.Instance.TutorialManager.IsAsyncMoveBlocked && M3Core.Instance.ProcessManager.ProcessExists()) {
				return CheckSwapResult.CANT_SWAP_NOW;
			}
			if (pos1 == pos2) {
				return CheckSwapResult.NOT_NEAR;
			}
			var dist = IPoint.Distance(pos1, pos2);
			if (dist > 1) {
				return CheckSwapResult.NOT_NEAR;
			}
			// Both cells must exist and hold a chip that can swap now. The wall check runs last,
			// so a wall is reported only between two swappable chips.
			var cell1 = M3Core.Instance.Grid.GetCellSafe(pos2.X, pos2.Y);
			if (cell1 == null) {
				return CheckSwapResult.NO_CELL;
			}
			if (cell1.Chip == null) {
				return CheckSwapResult.NO_CHIP;
			}
			if (!cell1.Chip.CanSwapNow()) {
				return CheckSwapResult.CANT_SWAP_NOW;
			}
			var cell2 = M3Core.Instance.Grid.GetCellSafe(pos1.X, pos1.Y);
			if (cell2 == null) {
				return CheckSwapResult.NO_CELL;
			}
			if (cell2.Chip == null) {
				return CheckSwapResult.NO_CHIP;
			}
			if (!cell2.Chip.CanSwapNow()) {
				return CheckSwapResult.CANT_SWAP_NOW;
			}
			if (M3Core.Instance.WallManager.HasWallBetweenCells(cell1.Pos, cell2.Pos)) {
				return CheckSwapResult.WALL_BETWEEN_EXISTS;
			}
			return CheckSwapResult.CAN_SWAP;
		}
		private void UpdateCheatInput() {
			// Keyboard cheats: Z reshuffles, and Space queues an unconditional match check and
			// sets the fall flag.
			if (Input.GetKeyDown(KeyCode.Z)) {
				Match3CheatHelper.CheatReshuffle();
			}
			if (Input.GetKeyDown(KeyCode.Space)) {
				M3Core.Instance.MatchManager.NeedCheckMatchReasons.Add(new MatchReason_AutoMatch(new CheckMatchesCondition_True()));
				M3Core.Instance.FallManager.FallFlag = true;
			}
		}
	}
}
