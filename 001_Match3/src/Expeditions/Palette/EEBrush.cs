/*
 * Defines a palette entry as a ScriptableObject asset: footprint size, specific object type, extra
 * blocked cells, visual offsets, preview and sounds. The map layer is derived from the specific
 * type through ToMapLayer. Most values are exposed through virtual getters so that a subclass can
 * substitute or transform them. The Hash field, set in OnValidate while it is still -1, identifies
 * the brush: GetHashCode, GetVirtualHashCode and GetView all use it. GetBounds is a static helper
 * that measures a GameObject from its 2D colliders or, if there are none, its sprite renderers.
 */
using System;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Expeditions.Palette;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Serialization;
using LoadableContent.Expeditions;

namespace Expeditions.Palette
{
	[CreateAssetMenu(menuName = "#Expeditions/Brush")]
	public class EEBrush : ScriptableObject
	{
		public AssetReference AssetReference;
		
		[FormerlySerializedAs("VisualPivot")]
		public Vector2 WidgetPivot = Vector2.zero;
		
		public Vector2 VisualOffset;
		
		public Vector2 VisualCenter;
		
		public EEMapObjectSize Size = new EEMapObjectSize(1, 1);
		public ObjectSpecificType Specific;
		
		[ShowIf(nameof(IsBlockerDirectionVisible), true)]
		public BlockerDirection BlockerDirection;
		/// <summary>
		/// Offsets from the object's position; MapGrid adds them to the footprint and drops those
		/// outside the grid.
		/// </summary>
		public GridPosition[] AdditionalCellsToBlock;
		public GridPosition ExplorationPointOffset;
		[PreviewField]
		public Sprite Preview;
		public bool Snapping;
		/// <summary>
		/// -1 means unassigned; OnValidate replaces it once and keeps the value after that.
		/// </summary>
		public int Hash = -1;
		public bool BlockWalk;
		public GridPosition[] CellsToBlockWalkAnyway;
		
		[ShowIf(nameof(IsDestructibleSoundsVisible), true)]
		[SerializeField] private ExpeditionsSound _destructionBeginSound;
		[ShowIf(nameof(IsDestructibleSoundsVisible), true)]
		[SerializeField] private ExpeditionsSound _dropSound;
		[ShowIf(nameof(IsBuildingSoundsVisible), true)]
		[SerializeField] private ExpeditionsSound _completeStateSound;

		public override string ToString()
		{
			return base.name;
		}

		/// <summary>
		/// Goes through the virtual GetSpecific, so a subclass that changes the specific type also
		/// changes the layer.
		/// </summary>
		public virtual MapLayer MapLayer
		{
			get
			{
				var specific = GetSpecific;
				return ToMapLayer(specific);
			}
		}

		/// <summary>
		/// Several types share MapLayer.Main, and Chest maps to Hidden. Any value not listed throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static MapLayer ToMapLayer(ObjectSpecificType specificType)
		{
			switch (specificType)
			{
				case ObjectSpecificType.None:
					return MapLayer.None;
				case ObjectSpecificType.Water:
					return MapLayer.Water;
				case ObjectSpecificType.Ground:
					return MapLayer.Ground;
				case ObjectSpecificType.Decal:
					return MapLayer.Decals;
				case ObjectSpecificType.Destructible:
					return MapLayer.Main;
				case ObjectSpecificType.Chest:
					return MapLayer.Hidden;
				case ObjectSpecificType.Decoration:
					return MapLayer.Main;
				case ObjectSpecificType.Building:
					return MapLayer.Main;
				case ObjectSpecificType.Blocker:
					return MapLayer.Main;
				case ObjectSpecificType.BlockingBuilding:
					return MapLayer.Main;
				case ObjectSpecificType.Cloud:
					return MapLayer.Clouds;
				case ObjectSpecificType.Overlay:
					return MapLayer.Overlay;
				case ObjectSpecificType.Dynamite:
					return MapLayer.SubMain;
				case ObjectSpecificType.NPC:
					return MapLayer.NPC;
				case ObjectSpecificType.Roads:
					return MapLayer.Roads;
				default:
					throw new ArgumentOutOfRangeException(specificType.ToString());
			}
		}

		public override int GetHashCode()
		{
			return Hash;
		}

		public virtual int GetVirtualHashCode()
		{
			return Hash;
		}

		/// <summary>
		/// The widget pivot is the serialized pivot shifted by VisualOffset.
		/// </summary>
		public virtual Vector2 GetWidgetPivot()
		{
			return WidgetPivot + VisualOffset;
		}
		
		public virtual Vector2 GetVisualCenter()
		{
			return VisualCenter;
		}

		protected virtual void OnValidate()
		{
			if (Hash == -1)
			{
				UpdateHashInternal();
			}
		}

		private void UpdateHashInternal()
		{
			Hash = base.GetHashCode();
		}
		
		public virtual GridPosition Snap(GridPosition position)
		{
			return Snap(Snapping, position, GetSize);
		}

		/// <summary>
		/// Rounds each coordinate down to a multiple of the size on that axis; for size (2,3),
		/// position (5,7) becomes (4,6). Without snapping, the position is returned unchanged. A
		/// size axis of zero throws on division.
		/// </summary>
		public static GridPosition Snap(bool snapping, GridPosition position, EEMapObjectSize size)
		{
			if (!snapping) return position;
			var x = position.X / size.X * size.X;
			var y = position.Y / size.Y * size.Y;
			var gridPosition = new GridPosition(x, y);
			return gridPosition;
		}

		/// <summary>
		/// Looks the view up in BrushCatalog by Hash, so it depends on Hash having been assigned.
		/// </summary>
		public virtual GameObject GetView()
		{
			var view = BrushCatalog.Instance.GetBrush(Hash);
			return view;
		}
		
		#region Inspector

		private bool IsBlockerDirectionVisible()
		{
			return GetSpecific == ObjectSpecificType.Blocker;
		}
		
		private bool IsDestructibleSoundsVisible()
		{
			return GetSpecific == ObjectSpecificType.Destructible;
		}
		
		private bool IsBuildingSoundsVisible()
		{
			return GetSpecific == ObjectSpecificType.Building || GetSpecific == ObjectSpecificType.BlockingBuilding;
		}
		
		#endregion
		
		#region Virtual

		public virtual bool Mirrored { get; }
		public virtual bool Flipped { get; }
		
		public virtual EEMapObjectSize GetSize => Size;
		
		public virtual GridPosition GetExplorationPointOffset => ExplorationPointOffset;

		public virtual Sprite GetPreview
		{
			get => Preview;
			set => Preview = value;
		}
		public virtual ObjectSpecificType GetSpecific => Specific;
		public virtual ExpeditionsSound DestructionBeginSound => _destructionBeginSound;
		public virtual ExpeditionsSound DropSound => _dropSound;
		public virtual ExpeditionsSound CompleteStateSound => _completeStateSound;
		#endregion
		
		/// <summary>
		/// Unions the bounds of all 2D colliders under the object and uses the sprite renderers
		/// only when there are no colliders. It returns false with empty bounds for a null object
		/// or one with neither.
		/// </summary>
		public static bool GetBounds(GameObject gameObject, out Bounds bounds)
		{
			Bounds rez;
			
			if (gameObject == null)
			{
				bounds = new Bounds();
				return false;
			}

			var obj2Ds = gameObject.GetComponentsInChildren<Collider2D>().ToList();
		
			if (obj2Ds.Count != 0)
			{
				var col2d = obj2Ds[0];
				rez = col2d.bounds;
				obj2Ds.Do(a => rez.Encapsulate(a.bounds));
			}
			else
			{
				var objs = gameObject.GetComponentsInChildren<SpriteRenderer>().ToList();

				if (objs.Count == 0)
				{
					bounds = new Bounds();
					return false;
				}
				
				var rend = objs[0];
				rez = rend.bounds;
				objs.Do(a => rez.Encapsulate(a.bounds));
			}
		
			bounds = rez;
					
			return true;
		}
	}
}
