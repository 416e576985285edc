/*
 * Placement tool for one palette brush: each frame it redraws a footprint highlight and a
 * translucent preview at the snapped cursor cell, and on a click it issues draw or erase commands
 * followed by a hidden Sort. The target layer array is fetched once in Initialize, and
 * _brushPositions holds the highlighted cells so ClearDrawBrush can reset them on the next frame.
 * Initialize must run before UpdateTool or OnDeselectTool, because both use _preview.
 */
using System.Collections.Generic;
using Expeditions.Commands;
using Expeditions.Map;
using Expeditions.Palette;
using UnityEngine;

namespace Expeditions.Tools
{
	public class Brush : EEToolBase
	{
		private EEBrush _eeBrush;
		private EEMapObject[,] _layer;
		private List<GridPosition> _brushPositions = new List<GridPosition>();

		private BrushPreview _preview;

		public Brush(EEBrush eeBrush)
		{
			_eeBrush = eeBrush;
		}

		public override void Initialize()
		{
			base.Initialize();
			
			_layer = Editor.MapView.Map.GetLayer(_eeBrush.MapLayer);
			Editor.Menu.PaletteToolbar.gameObject.SetActive(true);
			_preview = new BrushPreview(Editor.MapView, _eeBrush);
		}

		public override void OnDeselectTool()
		{
			base.OnDeselectTool();
			Editor.Menu.PaletteToolbar.gameObject.SetActive(false);
			ClearDrawBrush();
			_preview.Dispose();
		}

		public void DrawBrush()
		{
			// Clears last frame's highlight and hides the preview first, so an early return below
			// leaves nothing drawn.
			ClearDrawBrush();

			if (Editor.ExpeditionsEditorCamera.Current == null)
			{
				return;
			}
			
			GridPosition buildPointOnMap = _eeBrush.Snap(Editor.ExpeditionsEditorCamera.Current.ClickedGridElement());

			if (Editor.MapView.Map.Data.GridData.IsOut(buildPointOnMap))
			{
				return;
			}
			
			List<GridPosition> gridPositions = Editor.MapView.Map.Get(buildPointOnMap, _eeBrush);
			
			// The footprint turns Unavailable if any cell lies off the grid or already holds an
			// object on this brush's layer; off-grid cells are not highlighted.
			bool isClosed = false;
			
			foreach (GridPosition gridPosition in gridPositions)
			{
				if (Editor.MapView.Map.Data.GridData.IsOut(gridPosition))
				{
					isClosed = true;
					continue;
				}
				
				_brushPositions.Add(gridPosition);

				EEMapObject mapObject = _layer.Get(gridPosition);

				if (mapObject != null)
				{
					isClosed = true;
				}
			}

			MapTools.DrawBrush(Editor.MapView.Map, _brushPositions, isClosed ? GridElementState.Unavailable : GridElementState.Available);

			_preview.Show();
			
			_preview.SetToPosition(buildPointOnMap, (Vector3) _eeBrush.VisualOffset);
		}

		public void ClearDrawBrush()
		{
			MapTools.ClearDrawBrush(_brushPositions, Editor.MapView.Map);
			_preview.Hide();
		}

		public override void UpdateTool()
		{
			base.UpdateTool();
			
			DrawBrush();
			
			if (Editor.ExpeditionsEditorCamera.LeftEntered != null)
			{
				GridPosition position = Editor.ExpeditionsEditorCamera.LeftEntered.ClickedGridElement();

				EEDraw eeDraw = new EEDraw(_eeBrush, position);

				Editor.MapView.CommandProcessor.DoCommand(eeDraw);
				// A Sort command is issued through DoHiddenCommand after every draw and erase
				// below.
				Editor.MapView.CommandProcessor.DoHiddenCommand(new Sort(Editor.MapView.Grid, Editor.MapView.Map, Editor.MapView.Map.PaletteTable));
			}
			else if (Editor.ExpeditionsEditorCamera.RightEntered != null)
			{
				// Shift with a right click erases whatever sits on this brush's layer at the cell;
				// a plain right click erases with this brush.
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					EEEraser layerEraser = new EEEraser(Editor.ExpeditionsEditorCamera.RightEntered.ClickedGridElement(), _eeBrush.MapLayer);

					Editor.MapView.CommandProcessor.DoCommand(layerEraser);
					Editor.MapView.CommandProcessor.DoHiddenCommand(new Sort(Editor.MapView.Grid, Editor.MapView.Map, Editor.MapView.Map.PaletteTable));
					return;
				}

				EEEraser eeEraser = new EEEraser(_eeBrush, Editor.ExpeditionsEditorCamera.RightEntered.ClickedGridElement());
				
				Editor.MapView.CommandProcessor.DoCommand(eeEraser);
				Editor.MapView.CommandProcessor.DoHiddenCommand(new Sort(Editor.MapView.Grid, Editor.MapView.Map, Editor.MapView.Map.PaletteTable));
			}
		}
	}
}
