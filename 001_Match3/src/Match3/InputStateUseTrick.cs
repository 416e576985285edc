/*
 * Input state for applying a trick. Each single click hands the trick id and the clicked cell to
 * the trick manager, and the state has no enter or exit work.
 */
namespace Match3 {
	public class InputStateUseTrick : InputStateBase {
		private readonly string _trickId;
		private readonly SingleClickInput _singleClickInput;

		public InputStateUseTrick(string trickId) {
			_trickId = trickId;
			_singleClickInput = new SingleClickInput(this);
		}

		public override void OnEnter() {
		}

		public override void OnUpdate() {
			_singleClickInput.Update();
		}

		public override void OnExit() {
		}

		public override void OnSingleClick(IPoint pos) {
			M3Core.Instance.TrickManager.UseTrick(_trickId, pos);
		}
	}
}
