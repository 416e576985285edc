/*
 * Shared helpers for map commands and editor panels. They build a brush's view object, check
 * whether a brush fits at a cell, and paint or clear gizmo states over a brush's footprint.
 */
using System.Collections.Generic;
using Weldavo.Core;
using Weldavo.Core.Helpers;
using Expeditions.Map;
using Expeditions.Palette;
using UnityEngine;

namespace Expeditions.Commands
{
	public static class MapTools
	{
		public static GameObject CreateBrushView(GameObject prefab, EEBrush brush, bool pooling = false)
		{
			if ((Object)(object)prefab == (Object)null)
			{
				Debug.Log((object)("Brush view is null " + ((Object)brush).name + " " + brush.AssetReference.Asset.name));
			}
			// With pooling, the instance comes from SimplePool, which is told not to instantiate
			// when nothing is pooled; otherwise a fresh copy is instantiated.
			GameObject val = (pooling ? SimplePool.Spawn(prefab, null, instantiateIfNotExist: false) : Object.Instantiate<GameObject>(prefab));
			if (brush.Mirrored)
			{
				// Mirroring flips X only and replaces any scale the prefab had.
				val.transform.localScale = new Vector3(-1f, 1f, 1f);
			}
			return val;
		}

		public static bool CanSpawn(EEMap map, EEBrush brush, GridPosition position)
		{
			EEMapObject[,] layer = map.GetLayer(brush.MapLayer);
			bool flag = false;
			bool flag2 = false;
			// First the whole brush size is checked against the grid bounds.
			flag2 = map.Data.GridData.IsOut(position, brush.GetSize);
			if (flag2)
			{
				return false;
			}
			foreach (GridPosition item in map.Get(position, brush, checkSize: false))
			{
				// Any occupied footprint cell on the brush's layer blocks the spawn.
				flag = map.Get(layer, item) != null;
				if (flag)
				{
					break;
				}
				flag2 = map.Data.GridData.IsOut(position);
				if (flag2)
				{
					break;
				}
			}
			return !flag2 && !flag;
		}

		public static void DrawBrush(EEMap map, EEBrush brush, GridPosition position, GridElementState state)
		{
			List<GridPosition> brushPositions = map.Get(position, brush, checkSize: false);
			DrawBrush(map, brushPositions, state);
		}

		public static void DrawBrush(EEMap map, List<GridPosition> brushPositions, GridElementState state)
		{
			if (map.View.GizmosGrid.IsInitialized)
			{
				foreach (GridPosition brushPosition in brushPositions)
				{
					map.View.GizmosGrid.SetState(brushPosition, state);
				}
			}
		}

		public static void ClearDrawBrush(List<GridPosition> positions, EEMap map)
		{
			if (map.View.GizmosGrid.IsInitialized)
			{
				foreach (GridPosition position in positions)
				{
					map.View.GizmosGrid.SetEmpty(position);
				}
			}
			// The list is emptied even when the gizmo grid is not initialized.
			positions.Clear();
		}
	}
}
