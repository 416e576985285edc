/*
 * Shared base for isometric grids. It holds the grid size data, the cell Size and a Root
 * transform, and converts world points into grid cells. A cell is Size wide and Size/2 tall. Clear
 * is an empty hook for subclasses to override.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Expeditions.Map
{
	public abstract class IsometricGridBase:MonoBehaviour
	{
		[ShowInInspector]
		protected GridData GridData;
		public float Size;
		
		public Transform Root;
		
		//width of a cell
		private float Width => Size;
		
		//height of a cell
		private float Height => Size / 2;
		
		public virtual void Initialize(GridData gridData)
		{
			GridData = gridData;
		}
		
		public bool IsOut(GridPosition position)
		{
			// With no grid data, no position counts as out.
			return GridData != null && GridData.IsOut(position);
		}
		
		[Button]
		public virtual void Clear()
		{

		}

		protected Vector3 GetWorldPosition(GridPosition gridPosition)
		{
			return new Vector3(gridPosition.X * Width + Width / 2.0f,
				gridPosition.Y * (Height * 2.0f) + Height);
		}

		protected Vector3 Convert2DToIso(Vector3 position2D)
		{
			return new Vector3(position2D.x - position2D.y, (position2D.x + position2D.y) / 2.0f);
		}

		private Vector3 ConvertIsoTo2D(Vector3 positionIso)
		{
			return new Vector3((2 * positionIso.y + positionIso.x) / 2, (2 * positionIso.y - positionIso.x) / 2);
		}
		
		public GridPosition ToIso(Vector3 worldPosition)
		{
            Vector3 root = Root.position;

            float wx = worldPosition.x;
            float wy = worldPosition.y;
            
            float rx = root.x;
            float ry = root.y;

            // Takes the offset from Root in cell widths and heights, then turns it into the
            // diamond axes. Example with Size 1 and a point at (1, 1) from the root: x = (2 + 1) /
            // 2 = 1.5 and y = (2 - 1) / 2 = 0.5, giving cell (1, 0). The int cast truncates toward
            // zero, so -0.5 also becomes 0.
            float x = (((wy - ry) / Height + (wx - rx) / Width) / 2f);
            float y = (((wy - ry) / Height - (wx - rx) / Width) / 2f);
            
            return new GridPosition((int) x, (int) y);
		}
		
		public GridPosition Clamp(GridPosition position)
		{
			if (GridData == null)
				return position;
			
			// Clamps each axis to 0..size-1, so (-3, 12) on a 10x10 grid becomes (0, 9).
			var x = Mathf.Clamp(position.X, 0, GridData.X - 1);
			var y = Mathf.Clamp(position.Y, 0, GridData.Y - 1);
				
			return new GridPosition(x, y);
		}
	}
}
