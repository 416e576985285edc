/*
 * A placed map object. Only uid, id, position and brush hash are serialized. Layer, brush asset,
 * virtual hash, state and the despawn flag are runtime-only and have to be filled after loading,
 * as EEMapHolder.Init does for MapLayer.
 */
using System;
using Expeditions.Palette;

namespace Expeditions.Map
{
	[Serializable]
	public class EEMapObject
	{
		private int uid;
		private string id;

		private GridPosition position;
		private int brush;

		[NonSerialized]
		private int VirtualBrushHash;

		[NonSerialized]
		public ObjectSpecificType Specific;

		[NonSerialized]
		public bool Despawned;

		[NonSerialized]
		public MapLayer MapLayer;

		[NonSerialized]
		public EEBrush BrushAsset;

		[NonSerialized]
		private MapObjectStateType _state;
		
		public GridPosition Position
		{
			get => position;
			set => position = value;
		}

		public MapObjectStateType State
		{
			get => _state;
			// Code outside the class can change the state only through SetState.
			private set => _state = value;
		}

		public int GetBrushHash(bool asVirtual = false)
		{
			// True returns the separately set virtual hash. False returns the stored brush hash,
			// which is the one used for the palette lookup.
			return asVirtual ? VirtualBrushHash : brush;
		}

		public void SetHash(int hash)
		{
			brush = hash;
		}

		public void SetBrushAsset(EEBrush brushAsset)
		{
			BrushAsset = brushAsset;
		}

		public void SetVirtualHash(int hash)
		{
			VirtualBrushHash = hash;
		}

		public void SetState(MapObjectStateType state)
		{
			State = state;
		}

		public int Uid
		{
			get => uid;
			set => uid = value;
		}
		public string Id
		{
			get => id;
			set => id = value;
		}

		public override string ToString()
		{
			return $"uid:{Uid}|id:{Id}|{MapLayer}|{Specific}|position:{Position}|hash:{GetBrushHash(false)}";
		}

		/// <summary>
		/// Visible only in the Available, Completed and SubVisible states. Any other state hides
		/// the object.
		/// </summary>
		public bool IsVisible => _state == MapObjectStateType.Available ||
		                         _state == MapObjectStateType.Completed ||
		                         _state == MapObjectStateType.SubVisible;
	}
}
