/*
 * Turns a drag from one grid cell into another into an OnSwap call on the owning state, as soon as
 * the pointer leaves the pressed cell.
 */
using UnityEngine;

namespace Match3 {
	public class SwapInput {
		readonly InputStateBase _rootState;

		IPoint mouseDownGridCell;
		public SwapInput(InputStateBase rootState) {
			_rootState = rootState;
			Reset();
		}

		public void Update() {
			if (Input.GetMouseButtonDown(0)) {
				mouseDownGridCell = Match3Utils.GetGridPosByMousePos();
			}
			// This is checked before the drag test, so a release ends tracking without a swap. An
			// X of -1 means no press is being tracked.
			if (Input.GetMouseButtonUp(0)) {
				Reset();
			}
			if (mouseDownGridCell.X >= 0) {
				var curPos = Match3Utils.GetGridPosByMousePos();
				if (curPos != mouseDownGridCell) {
					Swap(mouseDownGridCell, curPos);
					Reset();
				}
			}
		}

		void Reset() {
			mouseDownGridCell.X = mouseDownGridCell.Y = -1;
		}

		void Swap(IPoint pos1, IPoint pos2) {
			_rootState.OnSwap(pos1, pos2);
		}
	}
}
