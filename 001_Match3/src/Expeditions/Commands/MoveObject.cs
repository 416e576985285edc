/*
 * Moves an already placed map object to another cell. Undo moves it back to the cell it held when
 * the command was built.
 */
using Expeditions.Map;
using Expeditions.Palette;

namespace Expeditions.Commands
{
	public class MoveObject : EECommand
	{
		private readonly EEMapObject _mapObject;

		private readonly GridPosition _to;

		private GridPosition _from;

		public MoveObject(EEMapObject mapObject, GridPosition to)
		{
			_mapObject = mapObject;
			_from = mapObject.Position;
			_to = to;
		}

		public override void Do()
		{
			FromTo(_to);
		}

		public override void Undo()
		{
			FromTo(_from);
		}

		public override bool IsValid()
		{
			// The object is taken off the map during the check so its own footprint does not block
			// the target, then put back.
			Map.Despawn(_mapObject);
			EEBrush brushAsset = _mapObject.BrushAsset;
			bool result = MapTools.CanSpawn(Map, brushAsset, _to);
			Map.Spawn(_mapObject);
			Map.Place(_mapObject);
			return result;
		}

		private void FromTo(GridPosition to)
		{
			EEMapObjectSpawn eEMapObjectSpawn = new EEMapObjectSpawn();
			eEMapObjectSpawn.SetMap(Map);
			eEMapObjectSpawn.Set(_mapObject);
			eEMapObjectSpawn.Undo();
			_mapObject.Position = to;
			Map.Spawn(_mapObject);
			eEMapObjectSpawn.Do();
		}
	}
}
