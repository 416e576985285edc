/*
 * Editor tool that, while selected, scales every Main and Hidden layer object to zero and marks
 * its cells unavailable on the gizmo grid. Deselecting restores their scale, with mirrored brushes
 * flipped on x, and clears the gizmos.
 */
using System;
using UnityEngine;
using Expeditions.Map;

namespace Expeditions.Tools
{
	public class HiddenVisual : EEToolBase
	{
		public override void Initialize()
		{
			base.Initialize();
			SetScale(false, GridElementState.Unavailable);
		}

		public override void OnDeselectTool()
		{
			base.OnDeselectTool();
			SetScale(true, GridElementState.Empty);
			Editor.MapView.GizmosGrid.CleanMatrix();
		}

		/// <summary>
		/// The matrix is wiped first, so only states from this pass remain. Objects on other layers
		/// are left untouched, and an object with no grid instance still gets its cells marked.
		/// </summary>
		void SetScale(Boolean visible, GridElementState state)
		{
			var gizmos = Editor.MapView.GizmosGrid;
			gizmos.CleanMatrix();
			
			foreach(var eeMapObject in Editor.MapView.Map.Data.Objects)
				if (eeMapObject.MapLayer == MapLayer.Main || eeMapObject.MapLayer == MapLayer.Hidden)
				{
					var instance = Editor.MapView.Grid.Get(eeMapObject);
					if (instance != null) instance.transform.localScale = GetScale(visible, eeMapObject);
					var positions = Editor.MapView.Map.Get(eeMapObject.Position, eeMapObject.BrushAsset, false);
					foreach(var gridPosition in positions) gizmos.SetState(gridPosition, state);
				}
		}

		static Vector3 GetScale(Boolean visible, EEMapObject eeMapObject)
		{
			// Hidden objects get scale zero. Visible ones get (-1, 1, 1) when their brush is
			// mirrored and (1, 1, 1) otherwise, so any other scale is reset.
			if (!visible) return Vector3.zero;
			
			var mirror = eeMapObject.BrushAsset.Mirrored ? -1 : 1;
			var position = new Vector3(mirror, 1, 1);
			return position;
		}
	}
}
