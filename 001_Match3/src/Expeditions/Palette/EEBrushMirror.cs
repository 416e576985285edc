/*
 * Defines a brush that reuses a Parent brush's layer, type, view, preview, sounds and snapping,
 * optionally as a mirror image. When Mirror is set, the footprint and exploration offset swap
 * their X and Y, and the widget pivot and visual centre are reflected across the vertical axis.
 * Its virtual hash is the parent's Hash, while its own Hash field still identifies this asset.
 * Parent must be assigned, since nearly every override reads it.
 */
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Expeditions.Palette
{
	[CreateAssetMenu(menuName = "#Expeditions/BrushMirror")]
	public class EEBrushMirror : EEBrush
	{
		[PropertyOrder(-1)]
		public bool Mirror = true;
		[PropertyOrder(-1)]
		public bool IsOverrideExplorationPointOffset;
		[PropertyOrder(-1)]
		[ShowIf(nameof(IsOverrideGetExplorationPointOffsetVisible), true)]
		public GridPosition OverrideGetExplorationPointOffset;
		[PropertyOrder(-1)]
		public EEBrush Parent;
		public override bool Mirrored => Mirror;

		public override bool Flipped => IsOverrideExplorationPointOffset;
		
		public override MapLayer MapLayer => Parent.MapLayer;
		/// <summary>
		/// Reads the parent's serialized Specific field rather than its GetSpecific getter.
		/// </summary>
		public override ObjectSpecificType GetSpecific => Parent.Specific;

		public override GridPosition Snap(GridPosition position)
		{
			return Parent.Snap(position);
		}

		public override GameObject GetView()
		{
			return Parent.GetView();
		}
		
		public override int GetVirtualHashCode()
		{
			return Parent.Hash;
		}

		public override Sprite GetPreview
		{
			get => Parent.Preview;
			set => Parent.Preview = value;
		}
		
		/// <summary>
		/// Mirroring swaps the axes, so a parent of size (3,1) gives (1,3).
		/// </summary>
		public override EEMapObjectSize GetSize
		{
			get
			{
				if (!Mirrored) return Parent.Size;

				var parentSize = Parent.Size;
				var mapObjectSize = new EEMapObjectSize(parentSize.Y, parentSize.X);
				return mapObjectSize;
			}
		}

		/// <summary>
		/// An explicit override wins; otherwise the parent's offset is used, with X and Y swapped
		/// when mirrored.
		/// </summary>
		public override GridPosition GetExplorationPointOffset
		{
			get
			{
				if (IsOverrideExplorationPointOffset) return OverrideGetExplorationPointOffset;
				if (Mirrored) return new GridPosition(Parent.ExplorationPointOffset.Y, Parent.ExplorationPointOffset.X);
				return Parent.ExplorationPointOffset;
			}
		}

		/// <summary>
		/// Combines this asset's own VisualOffset with the parent's pivot. When mirrored, parent
		/// pivot (0.5,0) and offset (0.2,0.1) give (0.5,0)+(-0.2,0.1) = (0.3,0.1), which is
		/// returned as (-0.3,0.1).
		/// </summary>
		public override Vector2 GetWidgetPivot()
		{
			var mirroredVisualOffset = Mirrored ? new Vector2(-VisualOffset.x, VisualOffset.y) : new Vector2(VisualOffset.x, VisualOffset.y);
			var vector2 = Parent.WidgetPivot + mirroredVisualOffset;
			
			if (!Mirrored) return vector2;
			return new Vector2(-vector2.x, vector2.y);
			
		}

		public override Vector2 GetVisualCenter()
		{
			if (!Mirrored) return Parent.VisualCenter;
			
			return new Vector2(-Parent.VisualCenter.x, Parent.VisualCenter.y);
		}

		private bool IsOverrideGetExplorationPointOffsetVisible()
		{
			return IsOverrideExplorationPointOffset;
		}

		public override LoadableContent.Expeditions.ExpeditionsSound DestructionBeginSound => Parent.DestructionBeginSound;
		public override LoadableContent.Expeditions.ExpeditionsSound DropSound => Parent.DropSound;
		public override LoadableContent.Expeditions.ExpeditionsSound CompleteStateSound => Parent.CompleteStateSound;
	}
}
