/*
 * Keeps one input state, running OnExit on the old state and then OnEnter on the new one at each
 * switch. A null state is ignored, and the current state gets OnUpdate each frame.
 */
namespace Match3 {
	public class InputFSM {
		public InputStateBase _state;

		public void SetState(InputStateBase s) {
			if (s == null) {
				return;
			}
			if (_state != null) {
				_state.OnExit();
			}
			_state = s;
			_state.OnEnter();
		}

		public void Update() {
			if (_state != null) {
				_state.OnUpdate();
			}
		}
	}
}
