/*
 * Editor tool that paints per-tile visibility meta and the start position on a coarser grid, where
 * one tile covers 4 fine cells on each axis. While it is selected, the panel is shown and every
 * tile's state is drawn in color on the big gizmo grid. Each edit redraws the whole view.
 */
using Expeditions.Map;
using Expeditions.Map.Exploration;
using UnityEngine;

namespace Expeditions.Tools
{
	public class TilesMeta : EEToolBase
	{
		public override void Initialize()
		{
			base.Initialize();
			Editor.Menu.TilesMetaPanel.gameObject.SetActive(true);
			UpdateView();
		}

		public override void OnDeselectTool()
		{
			base.OnDeselectTool();
			Editor.Menu.TilesMetaPanel.gameObject.SetActive(false);
			ClearView();
		}

		public override void UpdateTool()
		{
			base.UpdateTool();
			if (Editor.ExpeditionsEditorCamera.LeftEntered != null)
			{
				if (Editor.Menu.TilesMetaPanel.Current == VisibilityState.StartPosition)
				{
					// In start-position mode the start position is moved, and the tile meta is
					// left unchanged.
					Editor.MapView.Map.Data.StartPosition = Editor.ExpeditionsEditorCamera.LeftEntered.ClickedGridElement() / 4;
				}
				else
				{
					var temp = Editor.ExpeditionsEditorCamera.LeftEntered.ClickedGridElement();
					// Fine cell (9, 6) maps to tile (2, 1) by integer division. C# integer
					// division truncates toward zero, so fine cells -3 through 3 all map to tile
					// 0.
					var position = new GridPosition(temp.X / 4, temp.Y / 4);
					Editor.MapView.Map.Data.SetTileMeta(position, Editor.Menu.TilesMetaPanel.Current);
				}
				UpdateView();
			}
		}

		void UpdateView()
		{
			ClearView();
			// The start position is drawn after the meta, so its blue covers that tile's meta
			// color.
			foreach (var visibilityStateElement in Editor.MapView.Map.Data.TilesMeta) Set(visibilityStateElement.Position, visibilityStateElement.State);
			Set(Editor.MapView.Map.Data.StartPosition, VisibilityState.StartPosition);
		}

		void ClearView() => Editor.MapView.GizmosGridBig.CleanMatrix();

		void Set(GridPosition gridPosition, VisibilityState visibilityState) => Editor.MapView.GizmosGridBig.SetColor(gridPosition, Colorize(visibilityState));

		public Color Colorize(VisibilityState state)
		{
			switch (state)
			{
				case VisibilityState.None: return Color.cyan;
				case VisibilityState.Visible: return Color.green;
				case VisibilityState.Hidden: return Color.red;
				case VisibilityState.StartPosition: return Color.blue;
				case VisibilityState.NoClouds: return Color.magenta;
			}

			// Any state not listed above is drawn white.
			return Color.white;
		}
	}
}
