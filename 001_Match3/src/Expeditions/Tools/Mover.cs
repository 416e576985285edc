/*
 * Editor tool that moves one Main layer object. A right click picks the object up: it is despawned
 * and a preview follows the cursor. A left click on a cell where the brush can spawn commits the
 * move as an undoable command, then sorts. Escape or deselecting puts the object back. _mapObject,
 * _preview and _lastBrushPosition carry this state from frame to frame.
 */
using System;
using UnityEngine;
using Expeditions.Map;
using Expeditions.Commands;
using Expeditions.Palette;
using Vector3 = UnityEngine.Vector3;

namespace Expeditions.Tools
{
	public class Mover : EEToolBase
	{
		EEMapObject _mapObject;
		BrushPreview _preview;
		GridPosition _lastBrushPosition;

		public override void UpdateTool()
		{
			base.UpdateTool();
			// Erases the footprint drawn at _lastBrushPosition in the previous frame before
			// anything is redrawn.
			Clear();
			if (Input.GetKeyDown(KeyCode.Escape)) Cancel();
			
			if (_preview != null)
			{
				var brush = Editor.MapView.Map.PaletteTable.GetBrush(_mapObject.GetBrushHash(false));
				if (Editor.ExpeditionsEditorCamera.Current != null)
				{
					// The clicked cell is snapped by the brush before previewing and testing
					// spawn.
					var position = brush.Snap(Editor.ExpeditionsEditorCamera.Current.ClickedGridElement());
					
					_preview.Show();
					_preview.SetToPosition(position, (Vector3) brush.VisualOffset);
					var passable = MapTools.CanSpawn(Editor.MapView.Map, brush, position);
					_lastBrushPosition = position; 
					// The move is committed only on a left click where CanSpawn allows it;
					// otherwise the footprint is drawn as available or unavailable.
					if (Editor.ExpeditionsEditorCamera.LeftClicked != null && passable)
					{
						// Respawns the held object at its old position first, so the command finds
						// it on the map and can despawn it.
						CancelDespawn();
						// Copied to locals so the closures keep the object and both positions
						// after ClearPreview nulls _mapObject.
						var mapObject = _mapObject;
						var from = _mapObject.Position;
						var to = position; 
						
						var command = new VirtualCommand(() =>
						{
							var despawn = new EEMapObjectSpawn();
							despawn.SetMap(Editor.MapView.Map);
							despawn.Set(mapObject);
							despawn.Undo();
							mapObject.Position = to;
							despawn.Do();
							Editor.MapView.Map.Spawn(mapObject);
						}, () =>
						{
							var despawn = new EEMapObjectSpawn();
							despawn.SetMap(Editor.MapView.Map);
							despawn.Set(mapObject);
							despawn.Undo();
							mapObject.Position = from;
							despawn.Do();
							Editor.MapView.Map.Spawn(mapObject);
						});
						Editor.MapView.CommandProcessor.DoCommand(command);
						// Sort runs after the move through DoHiddenCommand.
						Editor.MapView.CommandProcessor.DoHiddenCommand(new Commands.Sort(Editor.MapView.Grid, Editor.MapView.Map, Editor.MapView.Map.PaletteTable));
						ClearPreview();
					}
					else DrawBrush(passable ? GridElementState.Available : GridElementState.Unavailable, position);
				}
				else _preview.Hide();
			}

			// Picking up happens only while nothing is held. If no Main layer object is at the
			// clicked cell, _mapObject stays null and no preview is made.
			if(_preview == null && Editor.ExpeditionsEditorCamera.RightClicked != null)
			{
				ClearPreview();
				var layer = Editor.MapView.Map.GetLayer(MapLayer.Main);
				_mapObject = layer.Get(Editor.ExpeditionsEditorCamera.RightClicked.ClickedGridElement());

				if (_mapObject != null)
				{
					var despawn = new EEMapObjectSpawn();
					despawn.SetMap(Editor.MapView.Map);
					despawn.Set(_mapObject);
					// Despawns through the Undo of a spawn command, so the object leaves the map
					// while the preview stands in for it.
					despawn.Undo();
					var brush = Editor.MapView.Map.PaletteTable.GetBrush(_mapObject.GetBrushHash(false));
					_preview = new BrushPreview(Editor.MapView, brush);
				}
			}
		}

		void Cancel()
		{
			// Puts the held object back at its original position, then drops the preview.
			CancelDespawn();
			ClearPreview();
			Clear();
		}

		/// <summary>
		/// Does nothing when no object is held.
		/// </summary>
		void CancelDespawn()
		{
			if (_mapObject != null)
			{
				var spawn = new EEMapObjectSpawn();
				spawn.SetMap(Editor.MapView.Map);
				spawn.Set(_mapObject);
				spawn.Do();
			}
		}

		void DrawBrush(GridElementState state, GridPosition position)
		{
			// Nothing is drawn without a held object, because the brush is taken from it.
			if (_mapObject == null) return;
			var brush = Editor.MapView.Map.PaletteTable.GetBrush(_mapObject.GetBrushHash(false));
			MapTools.DrawBrush(Editor.MapView.Map, brush, position, state);
		}
		void Clear() => DrawBrush(GridElementState.Empty, _lastBrushPosition);

		void ClearPreview()
		{
			// Disposes the preview and forgets the held object, without respawning it.
			_mapObject = null;
			if (_preview != null) _preview.Dispose();
			_preview = null;
		}

		public override void OnDeselectTool()
		{
			base.OnDeselectTool();
			Cancel();
		}
	}
}
