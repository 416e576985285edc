/*
 * Input state entered after tapping a fully charged mechanism. While it is active, the mechanism
 * is marked as selected, and the state waits for a click on a colour chip to activate it. Every
 * exit unmarks the mechanism, including the return to InputStateCommon.
 */
using UnityEngine;

namespace Match3 {
	public class InputStateActivateChargingMechanism : InputStateBase {
		private readonly SingleClickInput _singleClickInput;

		public InputStateActivateChargingMechanism() {
			_singleClickInput = new SingleClickInput(this);
		}

		public override void OnEnter() {
			M3Core.Instance.ProcessManager.StartLogicProcess(new SetSelectedStateChargedMechanism_LogicProcess(M3Core.Instance.ChargingMechanismManager.Mechanism, true));
		}

		public override void OnUpdate() {
			_singleClickInput.Update();
		}

		public override void OnExit() {
			M3Core.Instance.ProcessManager.StartLogicProcess(new SetSelectedStateChargedMechanism_LogicProcess(M3Core.Instance.ChargingMechanismManager.Mechanism, false));
		}

		public override void OnSingleClick(IPoint pos) {
			// Clicking the mechanism again cancels without activating anything.
			if (M3Core.Instance.ChargingMechanismManager.Exists(pos)) {
				CancelActivateState();
				return;
			}
			var cell = M3Core.Instance.Grid.GetCellSafe(pos.X, pos.Y);
			// Cells without a chip valid for activation are ignored, and the state stays active.
			if (cell == null || cell.Chip == null || !cell.Chip.IsValidForActivateChargingMechanism()) {
				return;
			}
			// A valid chip without a colour type is logged as an error and also leaves the state
			// active.
			if (!Common.IsColorChipType(cell.Chip.Properties.MatchingValue)) {
				Debug.LogError(cell.Chip.Properties.MatchingValue);
				return;
			}
			M3Core.Instance.ProcessManager.StartLogicProcess(new ActivateChargedMechanism_LogicProcess(cell.Chip));
			CancelActivateState();
		}

		private void CancelActivateState() {
			M3Core.Instance.InputManager.SetInputStateCommon();
		}
	}
}
