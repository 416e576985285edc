/*
 * Owns the input state machine and the selected chip. It runs the active state's update only when
 * input is allowed. Each Set* method builds a fresh state, so per-state click tracking restarts at
 * every switch, even when switching to the same kind of state.
 */
namespace Match3 {
	public class InputManager {
		public IPoint SelectedChip { get; private set; }
		public bool IsActive;
		private bool _isSwapping;

		readonly InputFSM _fsm;

		public InputManager() {
			SelectedChip = IPoint.NAN;
			_fsm = new InputFSM();
			SetInputStateCommon();
		}

		public void Update() {
			if (UiManager.IsInputBlockedByUi) {
				return;
			}
			if (!IsActive) {
				return;
			}
			if (_isSwapping) {
				return;
			}
			// No input is handled once turns reach zero or below, or after a time bomb has
			// exploded.
			if (M3Core.Instance.TurnsManager.Turns <= 0) {
				return;
			}
			if (M3Core.Instance.TimeBombManager.HasExplodedCached) {
				return;
			}
			_fsm.Update();
		}

		public void SetSelectedChip(IPoint pos) {
			SelectedChip = pos;
		}

		public void SetInputStateUseTrickI(string trickId) {
			_fsm.SetState(new InputStateUseTrick(trickId));
		}

		public void SetInputStateCommon() {
			_fsm.SetState(new InputStateCommon());
		}

		public void SetInputStateActivateChargingMechanism() {
			_fsm.SetState(new InputStateActivateChargingMechanism());
		}
		public void SetIsSwapping(bool val) {
			_isSwapping = val;
		}
	}
}
