/*
 * Removes the object under a cell by running a spawn command in reverse. The target is either the
 * object made by a given brush or any object on a given layer.
 */
using Expeditions.Map;
using Expeditions.Palette;
using UnityEngine;

namespace Expeditions.Commands
{
	public class EEEraser : EECommand
	{
		private readonly EEBrush _brush;

		private readonly GridPosition _position;

		/// <summary>
		/// Used only when no brush is given; the brush constructor sets None.
		/// </summary>
		private readonly MapLayer _mapLayer;

		private EEMapObjectSpawn _spawnBrush;

		/// <summary>
		/// Kept so Undo can spawn the same object again.
		/// </summary>
		private EEMapObject _object;

		public EEEraser(EEBrush brush, GridPosition position)
		{
			_brush = brush;
			_position = position;
			_mapLayer = MapLayer.None;
		}

		public EEEraser(GridPosition position, MapLayer mapLayer)
		{
			_brush = null;
			_position = position;
			_mapLayer = mapLayer;
		}

		public override void Do()
		{
			EEMapObject[,] layer = Map.GetLayer(GetMapLayer());
			EEMapObject eEMapObject = Map.Get(layer, _position);
			_object = eEMapObject;
			_spawnBrush = new EEMapObjectSpawn();
			_spawnBrush.SetMap(Map);
			_spawnBrush.Set(eEMapObject);
			// Undoing a spawn destroys the view and despawns the object.
			_spawnBrush.Undo();
		}

		public override void Undo()
		{
			_spawnBrush = new EEMapObjectSpawn();
			_spawnBrush.SetMap(Map);
			_spawnBrush.Set(_object);
			_spawnBrush.Do();
		}

		public override bool IsValid()
		{
			EEMapObject[,] layer = Map.GetLayer(GetMapLayer());
			EEMapObject eEMapObject = Map.Get(layer, _position);
			if (eEMapObject == null)
			{
				return false;
			}
			// With a brush, the object on that brush's layer must come from the same brush,
			// compared by hash. Without a brush, the object's layer must match the requested one.
			bool num = (Object)(object)_brush != (Object)null && eEMapObject.GetBrushHash().Equals(_brush.Hash);
			bool flag = (Object)(object)_brush == (Object)null && _mapLayer == eEMapObject.MapLayer;
			return num || flag;
		}

		private MapLayer GetMapLayer()
		{
			if (!((Object)(object)_brush == (Object)null))
			{
				return _brush.MapLayer;
			}
			return _mapLayer;
		}

		public override string ToString()
		{
			return $"Eraser {GetBrushName()} | L:{GetMapLayer()}";
		}

		private string GetBrushName()
		{
			if (!((Object)(object)_brush == (Object)null))
			{
				return ((Object)_brush).name;
			}
			return "LayerEraser";
		}
	}
}
