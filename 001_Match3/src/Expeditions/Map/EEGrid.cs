/*
 * Keeps a map's placed objects in ten 2D arrays, one per MapLayer, each sized from Data.GridData,
 * and maps grid cells to object references. Spawn only registers an object in Data.Objects with a
 * fresh uid. Place separately resolves the object's brush from PaletteTable and writes the same
 * object reference into every cell of its footprint on the brush's layer; Despawn undoes both
 * steps. The spatial helpers build lists of cell positions for footprints, squares, rectangle
 * borders and coarse meta cells, four cells per side by default. EEMap adds the scene view and
 * replays stored objects on Load, and EEMapData holds the serializable state: grid size, object
 * list, uid counter and per-tile visibility.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Helpers.Log;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
using Expeditions.Palette;
using Expeditions.Commands;
using Expeditions.Map.Exploration;

namespace Expeditions.Map
{
	public class MapGrid
	{
		#region Properties

		public EEMapData Data;
		
		/// <summary>
		/// Source of brushes, looked up by hash in Place; Clear disposes it and sets it to null.
		/// </summary>
		public EEPaletteTable PaletteTable;

		
		/// <summary>
		/// Each layer array is indexed [x, y], with x in 0..GridData.X-1 and y in 0..GridData.Y-1.
		/// An object covering several cells appears by reference in each of them.
		/// </summary>
		private EEMapObject[,] _layerWater;
		private EEMapObject[,] _layerGround;
		private EEMapObject[,] _layerRoads;
		private EEMapObject[,] _layerDecals;
		private EEMapObject[,] _layerHidden;
		private EEMapObject[,] _layerMain;
		private EEMapObject[,] _layerNpc;
		private EEMapObject[,] _layerClouds;
		private EEMapObject[,] _layerOverlay;
		private EEMapObject[,] _layerSubMain;
		
		#endregion

		/// <summary>
		/// Data must be set before the InitGrid calls, because each call sizes its array from
		/// Data.GridData.
		/// </summary>
		public MapGrid(EEMapData data, EEPaletteTable paletteTable)
		{
			PaletteTable = paletteTable;
			
			Data = data;
			_layerWater = InitGrid();
			_layerGround = InitGrid();
			_layerRoads = InitGrid();
			_layerDecals = InitGrid();
			_layerHidden = InitGrid();
			_layerMain = InitGrid();
			_layerNpc = InitGrid();
			_layerClouds = InitGrid();
			_layerOverlay = InitGrid();
			_layerSubMain = InitGrid();
		}
		
		#region Main

		/// <summary>
		/// The layers are cleared before Data is set to null because Clear(ref) reads the grid size
		/// from Data. Afterwards the layers, Data and PaletteTable are all null, so the grid can no
		/// longer be used.
		/// </summary>
		public void Clear()
		{
			Clear(ref _layerWater);
			Clear(ref _layerGround);
			Clear(ref _layerRoads);
			Clear(ref _layerDecals);
			Clear(ref _layerHidden);
			Clear(ref _layerMain);
			Clear(ref _layerNpc);
			Clear(ref _layerClouds);
			Clear(ref _layerOverlay);
			Clear(ref _layerSubMain);
				
			Data?.Clear();
			Data = null;
			
			PaletteTable?.Dispose();
			PaletteTable = null;
		}

		/// <summary>
		/// Sets every cell to null and then sets the caller's field to null through ref. A null
		/// array returns at once, without reading Data.
		/// </summary>
		public void Clear(ref EEMapObject[,] array)
		{
			if (array == null)
				return;
			
			for (var y = 0; y < Data.GridData.Y; y++)
			{
				for (var x = 0; x < Data.GridData.X; x++)
				{
					array[x, y] = null;
				}
			}

			array = null;
		}

		/// <summary>
		/// Places the objects in list order, so where two overlap on a layer the later one holds
		/// each shared cell.
		/// </summary>
		public void Place(List<EEMapObject> objects)
		{
			foreach (var mapObject in objects)
			{
				Place(mapObject);
			}
		}

		private EEMapObject[,] InitGrid()
		{
			var gridData = Data.GridData;
			var width = gridData.X;
			var height = gridData.Y;
			var grid = new EEMapObject[width, height];

			return grid;
		}

		/// <summary>
		/// Builds a new object from the brush, taking its uid from Data.NextUid and its layer and
		/// specific type from the brush. It is only registered here and is not put into any layer
		/// until Place is called.
		/// </summary>
		public EEMapObject Spawn(EEBrush brush, GridPosition position)
		{
			var mapObject = new EEMapObject
			{
				Uid = Data.NextUid(),
				Position = position,
				MapLayer = brush.MapLayer,
				Specific = brush.GetSpecific
			};
			
			mapObject.SetHash(brush.Hash);
			
			mapObject.SetVirtualHash(brush.GetVirtualHashCode());
			
			return Spawn(mapObject);
		}

		/// <summary>
		/// The brush is looked up by the object's stored brush hash, and its specific type, virtual
		/// hash and asset are copied back onto the object, so the palette decides the layer.
		/// Footprint cells are not bounds-filtered here because checkSize stays false, so size
		/// cells outside the grid make the array indexing throw.
		/// </summary>
		public void Place(EEMapObject mapObject)
		{
			var brushHash = mapObject.GetBrushHash(false);

			var brush = PaletteTable.GetBrush(brushHash);
			mapObject.Specific = brush.GetSpecific;
			mapObject.SetVirtualHash(brush.GetVirtualHashCode());
			
			mapObject.SetBrushAsset(brush);
			
			var layer = GetLayer(brush.MapLayer);

			var gridPositions = Get(mapObject.Position, brush);

			// Occupied cells are still overwritten; the flag limits the warning to one per call,
			// however many cells collide.
			var alreadyWarned = false;
			
			foreach (var gp in gridPositions)
			{
				var element = Get(layer, gp);
				if (element != null && !alreadyWarned)
				{
					alreadyWarned = true;
					
					Debug.LogWarning($"!!! Overriding grid element data of {element}");
					
				}
				
				layer.Set(gp, mapObject);
			}
		}

		/// <summary>
		/// Computes the footprint from the BrushAsset that Place attached, so the object must have
		/// gone through Place. Its Position must still match the one used then, or different cells
		/// are cleared.
		/// </summary>
		public void Unplace(EEMapObject mapObject)
		{
			var brush = mapObject.BrushAsset;
			var gridPositions = Get(mapObject.Position, brush);
			var layer = GetLayer(brush.MapLayer);
			
			
			foreach (var gp in gridPositions)
			{
				layer.Set(gp, null);
				var mapInstance = Get(layer, gp);
			}
		}

		public EEMapObject Spawn(EEMapObject mapObject)
		{
			Data.Objects.Add(mapObject);
			
			return mapObject;
		}
		/// <summary>
		/// Undoes Place before Spawn, because Unplace needs the object's BrushAsset and Position.
		/// </summary>
		public void Despawn(EEMapObject mapObject)
		{
			Unplace(mapObject);
			
			Data.Objects.Remove(mapObject);
		}

		#endregion

		#region Layers

		/// <summary>
		/// MapLayer.None and any other value not listed throw ArgumentOutOfRangeException.
		/// </summary>
		public EEMapObject[,] GetLayer(MapLayer layer)
		{
			switch (layer)
			{
				case MapLayer.Ground:
					return _layerGround;
				case MapLayer.Roads:
					return _layerRoads;
				case MapLayer.Water:
					return _layerWater;
				case MapLayer.Decals:
					return _layerDecals;
				case MapLayer.Hidden:
					return _layerHidden;
				case MapLayer.Main:
					return _layerMain;
				case MapLayer.NPC:
					return _layerNpc;
				case MapLayer.Clouds:
					return _layerClouds;
				case MapLayer.Overlay:
					return _layerOverlay;
				case MapLayer.SubMain:
					return _layerSubMain;
				default:
					throw new ArgumentOutOfRangeException(nameof(layer), layer, null);
			}
		}

		/// <summary>
		/// There is no bounds check, so a position outside the grid throws
		/// IndexOutOfRangeException.
		/// </summary>
		public EEMapObject Get(EEMapObject[,] grid, GridPosition position)
		{
			var mapObject = grid[position.X, position.Y];
			return mapObject;
		}

		public List<EEMapObject> Get(GridPosition position, params MapLayer[] layers)
		{
			var mapLayers = new List<MapLayer>(layers);
			
			return Get(mapLayers, position);
		}

		/// <summary>
		/// Returns null rather than an empty list when no layer holds an object at the position, so
		/// callers must check for null. Results follow the order of the given layers.
		/// </summary>
		public List<EEMapObject> Get(List<MapLayer> layers, GridPosition position)
		{
			List<EEMapObject> target = null;

			foreach (var layer in layers)
			{
				var eeMapObject = Get(layer, position);
				if (eeMapObject != null)
				{
					if (target == null)
						target = new List<EEMapObject>();
					
					target.Add(eeMapObject);
				}
			}

			return target;
		}

		/// <summary>
		/// Queries every MapLayer value except None, which GetLayer would reject.
		/// </summary>
		public List<EEMapObject> GetAll(GridPosition position)
		{
			var layers = CommonUtils.GetEnumValues<MapLayer>().ToList();
			layers.Remove(MapLayer.None);
			return Get(layers, position);
		}

		public EEMapObject Get(MapLayer mapLayer, GridPosition position)
		{
			
			
			var grid = GetLayer(mapLayer);
			var mapObject = Get(grid, position);

			return mapObject;
		}

		private void Set(EEMapObject mapObject)
		{
			Set(mapObject.MapLayer, mapObject.Position, mapObject);
		}
		/// <summary>
		/// Unlike Place, this refuses to overwrite: if the cell is taken, it logs an error and
		/// keeps the existing object.
		/// </summary>
		private void Set(MapLayer mapLayer, GridPosition position, EEMapObject mapObject)
		{
			
			
			var grid = GetLayer(mapLayer);

			var existed = Get(mapLayer, position);
			if (existed != null)  
			{
				LogHelper.LogError($"double set in position {position}", LogLevel.Editor);
				return;
			}
			
			grid.Set(position, mapObject);
		}

		#endregion

		#region Spatial

		public List<GridPosition> Get(EEMapObject mapObject)
		{
			return Get(mapObject.Position, mapObject.BrushAsset);
		}

		/// <summary>
		/// Lists the size.X by size.Y block that has position as its lower corner, x outer and y
		/// inner. For position (3,5) and size (2,2) that is (3,5), (3,6), (4,5), (4,6). With
		/// validate, cells outside the grid are dropped; without it, they are kept.
		/// </summary>
		public List<GridPosition> Get(GridPosition position, EEMapObjectSize size, bool validate = false)
		{
			var list = new List<GridPosition>();

			for (var i = 0; i < size.X; i++)
			{
				for (var j = 0; j < size.Y; j++)
				{
					var gridPosition = new GridPosition(position.X + i, position.Y + j);
					if (validate && Data.GridData.IsOut(gridPosition))
					{
						continue;
					}
					
					list.Add(gridPosition);
				}
			}

			return list;
		}
		
		/// <summary>
		/// Adds AdditionalCellsToBlock as offsets from position. These offset cells are dropped
		/// when outside the grid whatever checkSize says, and they are not checked against cells
		/// already in the list.
		/// </summary>
		public List<GridPosition> Get(GridPosition position, EEBrush brush, bool checkSize = false)
		{
			var list = Get(position, brush.GetSize, checkSize);

			if (brush.AdditionalCellsToBlock != null)
			{
				for (var i = 0; i < brush.AdditionalCellsToBlock.Length; i++)
				{
					var gridPosition = new GridPosition(position.X + brush.AdditionalCellsToBlock[i].X,
						position.Y + brush.AdditionalCellsToBlock[i].Y);

					if (!Data.GridData.IsOut(gridPosition))
					{
						list.Add(gridPosition);
					}
				}
			}
			
			return list;
		}

		/// <summary>
		/// Returns the square of side 2*radius+1 centred on position, clipped to the grid. Radius 1
		/// gives up to 9 cells; a negative radius gives none.
		/// </summary>
		public List<GridPosition> GetAllInRadius(GridPosition position, int radius)
		{
			var grid = Data.GridData;
			var list = new List<GridPosition>();
			for (var i = -radius; i <= radius; i++)
			{
				for (var j = -radius; j <= radius; j++)
				{
					var gridPosition = position + new GridPosition(i, j);
					
					if (grid.IsOut(gridPosition))
						continue;
					
					list.Add(gridPosition);
				}
			}

			return list;
		}

		/// <summary>
		/// Returns only the border of the rectangle reaching width cells left and right and height
		/// cells up and down, plus the centre if asked, skipping cells outside the grid. For width
		/// 1 and height 1, the first loop adds the six cells of the top and bottom rows and the
		/// second loop adds the two side cells of the middle row, eight in all.
		/// </summary>
		public List<GridPosition> GetInRadius(GridPosition position, int width, int height, bool center)
		{
			var list = new List<GridPosition>();
			if (center)
				list.Add(position);
			for (var i = -width; i <= width; i++)
			{
				AddValidToList(list, new GridPosition(position.X + i, position.Y - height));
				AddValidToList(list, new GridPosition(position.X + i, position.Y + height));
			}
			
			// Starts one row in from each end so the corners added by the first loop are not added
			// again.
			for (var i = -height + 1; i <= height - 1; i++)
			{
				AddValidToList(list, new GridPosition(position.X - width, position.Y + i));
				AddValidToList(list, new GridPosition(position.X + width, position.Y + i));
			}
			
			return list;
		}

		private void AddValidToList(List<GridPosition> list, GridPosition position)
		{
			if(Data.GridData.IsOut(position))
				return;
			list.Add(position);
		}

		/// <summary>
		/// Rounds each position down to a multiple of scale by integer division and drops repeats;
		/// with scale 4, both (5,7) and (6,4) become (4,4). Division truncates toward zero, so
		/// negative coordinates move up, and a scale of 0 throws.
		/// </summary>
		public List<GridPosition> Snap(List<GridPosition> positions, int scale)
		{
			var list = new List<GridPosition>();
			foreach (var gridPosition in positions)
			{
				var x = gridPosition.X / scale * scale;
				var y = gridPosition.Y / scale * scale;

				var snappedPosition = new GridPosition(x, y);
				if (list.Contains(snappedPosition)) continue;
				list.Add(snappedPosition);
			}

			return list;
		}
		
		/// <summary>
		/// Expands each position into the 4 by 4 block of cells starting at it, skipping cells
		/// outside the grid. The block size is fixed at 4 whatever scale was used to snap, and
		/// overlapping blocks give repeated entries.
		/// </summary>
		public List<GridPosition> Unwrap(List<GridPosition> positions)
		{
			var list = new List<GridPosition>();
			foreach (var gridPosition in positions)
			{
				for (var i = 0; i < 4; i++)
				{
					for (var j = 0; j < 4; j++)
					{
						var snappedPosition = new GridPosition(gridPosition.X + i, gridPosition.Y + j);
						
						if(Data.GridData.IsOut(snappedPosition))
							continue;
						
						list.Add(snappedPosition);
					}
				}
			}

			return list;
		}

		public List<GridPosition> GetMetaPosition(EEMapObject mapObject, int scale = 4)
		{
			var positions = Get(mapObject);
			
			return GetMetaPosition(positions, scale);
		}

		/// <summary>
		/// Converts each cell to its meta cell and keeps each meta cell once, in the order first
		/// seen.
		/// </summary>
		public List<GridPosition> GetMetaPosition(List<GridPosition> positions, int scale = 4)
		{
			var list = new List<GridPosition>();
			foreach (var position in positions)
			{
				var pos = GetMetaPosition(position, scale);

				if(list.Contains(pos))
					continue;
				
				list.Add(pos);
			}

			return list;
		}
		
		/// <summary>
		/// Divides each coordinate by scale; with the default 4, cell (9,3) is meta cell (2,0), and
		/// cells 0..3 all share meta index 0.
		/// </summary>
		public GridPosition GetMetaPosition(GridPosition position, int scale = 4)
		{
			var pos = new GridPosition(position.X / scale , position.Y / scale);

			return pos;
		}
		#endregion
	}

	/// <summary>
	/// Adds the scene-side holder to the grid. Load must run after construction to size the view
	/// grid and recreate the stored objects.
	/// </summary>
	[Serializable]
	public class EEMap : MapGrid
	{
		public EEMapHolder View;

		public EEMapMetaData MetaData { get; set; }

		public EEMap(EEMapHolder mapView, EEMapData data, EEPaletteTable paletteTable) : base(data, paletteTable)
		{
			View = mapView;
			Data = data;
		}

		public void Init()
		{
			View.Grid.Initialize(Data.GridData);
		}

		/// <summary>
		/// Reuses one EEMapObjectSpawn command bound to this map and runs it once for each entry of
		/// Data.Objects, in list order.
		/// </summary>
		public void Load()
		{
			Init();

			var spawn = new EEMapObjectSpawn();
			spawn.SetMap(this);
			
			foreach (var mapObject in Data.Objects)
			{
				spawn.Set(mapObject);
				spawn.Do();
			}
		}
	}

	[Serializable]
	public class EEMapData
	{
		public GridData GridData;
		
		public List<EEMapObject> Objects;

		public GridPosition StartPosition;

		/// <summary>
		/// Scales StartPosition by 4, the same factor the meta helpers use by default.
		/// </summary>
		public GridPosition StartPositionForCamera => StartPosition * 4;

		/// <summary>
		/// Sparse per-tile visibility: only tiles whose state is not Invisible get an entry.
		/// </summary>
		public List<VisibilityStateElement> TilesMeta = new List<VisibilityStateElement>();

		/// <summary>
		/// Starts at -1 so the first NextUid call returns 0; each later call returns one more than
		/// the last.
		/// </summary>
		public int LastUid = -1;

		public float CloudsRandom = 0.654f;

		
		public EEMapData(GridData gridData, List<EEMapObject> objects)
		{
			GridData = gridData;
			Objects = objects;
		}

		public EEMapData()
		{
		}

		public int NextUid()
		{
			LastUid += 1;

			return LastUid;
		}

		/// <summary>
		/// Finds the position's entry by linear search. Setting Invisible removes an existing entry
		/// or adds nothing, so a missing entry means Invisible; any other state updates the entry
		/// in place or appends a new one.
		/// </summary>
		public void SetTileMeta(GridPosition position, VisibilityState state)
		{
			var elementAlreadyExists = TilesMeta.Find((element) => element.Position.Equals(position));

			if (elementAlreadyExists != null )
			{
				if (state == VisibilityState.Invisible)
				{
					TilesMeta.Remove(elementAlreadyExists);
					return;
				}
				
				elementAlreadyExists.State = state;
				
				return;
			}

			if (state == VisibilityState.Invisible)
			{
				return;
			}
			
			var newElement = new VisibilityStateElement(position, state);
			TilesMeta.Add(newElement);
		}

		/// <summary>
		/// Empties both lists and sets them to null; GridData, StartPosition and LastUid keep their
		/// values.
		/// </summary>
		public void Clear()
		{
			Objects?.Clear();
			Objects = null;
			TilesMeta?.Clear();
			TilesMeta = null;
		}
	}
}
