/*
 * Paints one brush instance onto the map at a brush-snapped cell. Placement and view creation go
 * to a spawn command that is kept for undo.
 */
using Expeditions.Map;
using Expeditions.Palette;
using UnityEngine;

namespace Expeditions.Commands
{
	public class EEDraw : EECommand
	{
		private readonly EEBrush _brush;

		private readonly GridPosition _position;

		private EEMapObjectSpawn _spawnBrush;

		public EEDraw(EEBrush brush, GridPosition position)
		{
			_brush = brush;
			// Snapping happens once here, so IsValid and Do use the same cell.
			_position = brush.Snap(position);
		}

		public override void Do()
		{
			EEMapObject mapObject = Map.Spawn(_brush, _position);
			_spawnBrush = new EEMapObjectSpawn();
			_spawnBrush.SetMap(Map);
			_spawnBrush.Set(mapObject);
			_spawnBrush.Do();
		}

		public override void Undo()
		{
			_spawnBrush.Undo();
		}

		public override bool IsValid()
		{
			return MapTools.CanSpawn(Map, _brush, _position);
		}

		public override string ToString()
		{
			return $"Brush {((Object)_brush).name} | L:{_brush.MapLayer}";
		}
	}
}
