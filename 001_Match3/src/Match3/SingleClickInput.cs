/*
 * Reports a single click when the left button is pressed and released over the same grid cell,
 * forwarding it to the owning state's OnSingleClick.
 */
using UnityEngine;

namespace Match3 {
	public class SingleClickInput {
		readonly InputStateBase _rootState;

		IPoint mouseDownGridCell;

		public SingleClickInput(InputStateBase rootState) {
			_rootState = rootState;
			Reset();
		}

		public void Update() {
			if (Input.GetMouseButtonDown(0)) {
				mouseDownGridCell = Match3Utils.GetGridPosByMousePos();
				return;
			}
			if (Input.GetMouseButtonUp(0)) {
				var curPos = Match3Utils.GetGridPosByMousePos();
				// Releases off the grid (NAN) or over another cell are dropped.
				if (curPos == mouseDownGridCell && !curPos.IsNAN()) {
					SingleClick(mouseDownGridCell);
				}
				Reset();
			}
		}

		void Reset() {
			mouseDownGridCell = IPoint.NAN;
		}

		void SingleClick(IPoint gridPos) {
			_rootState.OnSingleClick(gridPos);
		}
	}
}
