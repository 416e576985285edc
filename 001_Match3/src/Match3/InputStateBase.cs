/*
 * Contract for input states. The lifecycle hooks must be implemented, while the click, swap and
 * double-click callbacks default to doing nothing.
 */
namespace Match3 {
	public abstract class InputStateBase {
		public abstract void OnEnter();
		public abstract void OnUpdate();
		public abstract void OnExit();

		public virtual void OnSingleClick(IPoint pos) {
		}
		public virtual void OnSwap(IPoint pos1, IPoint pos2) {
		}
		public virtual void OnDoubleClick(IPoint pos) {
		}
	}
}
