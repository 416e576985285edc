/*
 * Turns two quick left-button presses on one grid cell into an OnDoubleClick call on the owning
 * input state.
 */
using UnityEngine;

namespace Match3 {
	public class DoubleClickInput {
		readonly InputStateBase _rootState;

		IPoint mouseDownGridCell;
		float mouseDownTime;

		public DoubleClickInput(InputStateBase rootState) {
			_rootState = rootState;
			Reset();
		}

		public void Update() {
			if (Input.GetMouseButtonDown(0)) {
				var curPos = Match3Utils.GetGridPosByMousePos();
				// Presses at 1.00 s and 1.30 s on one cell fire (0.30 < 0.4). Reset after firing
				// makes a third press start a new pair.
				if (Time.time - mouseDownTime < 0.4f &&
				    curPos == mouseDownGridCell &&
				    !curPos.IsNAN()
				) {
					DoubleClick(mouseDownGridCell);
					Reset();
					return;
				}

				mouseDownTime = Time.time;
				mouseDownGridCell = curPos;
			}
		}

		void Reset() {
			mouseDownGridCell = IPoint.NAN;
			mouseDownTime = 0f;
		}

		void DoubleClick(IPoint gridPos) {
			_rootState.OnDoubleClick(gridPos);
		}
	}
}
