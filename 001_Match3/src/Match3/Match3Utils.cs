/*
 * Converts between grid coordinates, world positions and mouse input, derives swipe directions
 * between two grid points, and swaps chips between cells. Grid and world use one unit per cell
 * with y negated, and GetGridPosByMousePos relies on WorldToGrid for that mapping.
 */
using System;
using UnityEngine;

namespace Match3 {
	public static class Match3Utils {

		public static IPoint GetGridPosByMousePos() {
			Vector3 mousePos = Input.mousePosition;
			// Positions beyond the screen size return NAN before any raycast, and a hit counts
			// only within 10 units of the camera.
			if ( Mathf.Abs(mousePos.x) > Mathf.Abs(Screen.width) || Mathf.Abs(mousePos.y) > Mathf.Abs(Screen.height) ) {
				return IPoint.NAN;
			}
			RaycastHit hit;
			if (Physics.Raycast(UnityEngine.Camera.main .ScreenPointToRay(mousePos), out hit, 10f) ) { 
				return WorldToGrid( hit.point );
			}
			return IPoint.NAN;
		}

		public static Vector3 GridToWorld( int x, int y, float z = 0f ) {
			return new Vector3( x, -y, z );
		}

		public static IPoint WorldToGrid(Vector3 pos) {
			// Rounds away from zero and inverts GridToWorld: (1.5, -2.5) gives x 2 and y 3.
			int x = (int)Math.Round(pos.x , MidpointRounding.AwayFromZero);
			int y = -(int)Math.Round(pos.y , MidpointRounding.AwayFromZero);
			return new IPoint(x,y);
		}

		public static Direction GetDirectionTargetBySource(IPoint pos1, IPoint pos2) {
			int absX = Math.Abs(pos1.X - pos2.X);
			int absY = Math.Abs(pos1.Y - pos2.Y);
			// Ties go horizontal, so (0,0) to (2,2) gives RIGHT.
			if (absX >= absY) {
				//horizontal move
				if (pos1.X < pos2.X) {
					return Direction.RIGHT;
				} else {
					return Direction.LEFT;
				}
			} else {
				//vertical move
				if (pos1.Y < pos2.Y) {
					return Direction.TOP;
				} else {
					return Direction.DOWN;
				}
			}
		}
		
		/// <summary>
		/// Diagonals are checked before single axes, and equal points return null.
		/// </summary>
		public static Direction? GetExtendedDirectionTargetBySource(IPoint pos1, IPoint pos2) {
			bool isLeft  = false;
			bool isRight = false;
			bool isTop = false;
			bool isDown = false;
			if (pos1.X < pos2.X) {
				isLeft = true;
			} else if (pos1.X > pos2.X) {
				isRight = true;
			}

			if (pos1.Y < pos2.Y) {
				isTop = true;
			} else if (pos1.Y > pos2.Y) {
				isDown = true;
			}

			if (isLeft && isDown)
			{
				return Direction.DOWNLEFT;
			}

			if (isLeft && isTop)
			{
				return Direction.TOPLEFT;
			}

			if (isRight && isDown)
			{
				return Direction.DOWNRIGHT;
			}

			if (isRight && isTop)
			{
				return Direction.TOPRIGHT;
			}

			if (isLeft)
				return Direction.LEFT;
			if (isTop)
				return Direction.TOP;
			if (isRight)
				return Direction.RIGHT;
			if (isDown)
				return Direction.DOWN;
			return null;
		}
		public static void SwapChips(Cell cell1, Cell cell2) {
			Chip tmpChip1 = cell1.Chip;
			Chip tmpChip2 = cell2.Chip;
			// Both chips are read before either cell is written. Both cells must hold a chip,
			// because each moved chip gets its new cell's position.
			cell1.Chip = tmpChip2;
			cell1.Chip.Pos = cell1.Pos;
			cell2.Chip = tmpChip1;
			cell2.Chip.Pos = cell2.Pos;
		}
	}
}
