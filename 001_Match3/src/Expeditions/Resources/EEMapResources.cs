/*
 * Collects the data for one expedition map: the level text asset, fallback and click brushes, drop
 * tables, camera corners, palettes, cloud, dynamite and character brushes, dynamite tuning, and
 * the colors and timings used to show objects. GetBrush resolves a brush hash against the palette
 * brushes and then against the fixed brushes held here.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Expeditions.Palette;
using LoadableContent.Expeditions.Resources;
using UnityEngine;
using Sirenix.OdinInspector;
using Random = UnityEngine.Random;

namespace Expeditions.Resources
{
	[CreateAssetMenu(menuName = "#Expeditions/MapResources")]
	public class EEMapResources : ScriptableObject
	{
		public TextAsset Level;
		[FoldoutGroup("Brushes")] public EEBrush BrushFallback;
		[FoldoutGroup("Brushes")] public EEBrush MapClickBrush;
		
		[FoldoutGroup("Drop")] public DropTable Decorations;
		[FoldoutGroup("Drop")] public DropTable Chests;
		[FoldoutGroup("Drop")] public DestructibleObjectsTable Destructible;
		[FoldoutGroup("Drop")] public BuildingObjectsTable Buildings;

		[FoldoutGroup("Camera")] public Vector2 CameraCornerLB;
		[FoldoutGroup("Camera")] public Vector2 CameraCornerRT;
	
		[FoldoutGroup("Brushes")] public List<EEPalette> Palettes = new List<EEPalette>();
		
		[FoldoutGroup("Clouds")] public EEBrush SmallCloud;
		[FoldoutGroup("Clouds")] public EEBrush MediumCloud;
		[FoldoutGroup("Clouds")] public EEBrush BigCloud;

		[FoldoutGroup("Dynamite")] public EEBrush DynamiteGizmos;
		[FoldoutGroup("Dynamite")] public EEBrush Dynamite;
		[FoldoutGroup("Dynamite")] public int DynamiteMinimumPower = 20;
		[FoldoutGroup("Dynamite")] public int DynamitePower = 450;
		
		[FoldoutGroup("Dynamite")] public EEBrush ChargeableDynamiteGizmos;
		[FoldoutGroup("Dynamite")] public EEBrush ChargeableDynamite;
		[FoldoutGroup("Dynamite")] public int ChargeableDynamitePower = 200;
		
		[FoldoutGroup("Dynamite")]
		[ListDrawerSettings(Expanded = true)]
		public List<DynamiteCharge> DynamiteCharges = new List<DynamiteCharge>()
		{
			new DynamiteCharge(ExpeditionResource.Berries, 0.004f),
			new DynamiteCharge(ExpeditionResource.Fruits, 0.02f),
		};
	
		[FoldoutGroup("Character")] public EEBrush CharacterBrush;
		
		[FoldoutGroup("Objects")] public Color TransparentObjectColor = new Color(1, 1, 1, 0.5f);
		
		[FoldoutGroup("Objects")] public float FadedObjectColorSpeed = 3;
		/// <summary>
		/// Lerp at 0.3 from white to black gives gray (0.7, 0.7, 0.7, 1); FadedObjectColorTo at
		/// 0.45 gives (0.55, 0.55, 0.55, 1).
		/// </summary>
		[FoldoutGroup("Objects")] public Color FadedObjectColorFrom = Color.Lerp(Color.white, Color.black, 0.3f);
		[FoldoutGroup("Objects")] public Color FadedObjectColorTo = Color.Lerp(Color.white, Color.black, 0.45f);
		[FoldoutGroup("Objects")] public float FadedObjectScale = 0.9f;
		[FoldoutGroup("Objects")] public float AnimateObjectDuration = .35f;

		/// <summary>
		/// Every palette brush is checked with no early exit, then the eight fixed brushes, and
		/// each match overwrites rez. So the last match wins: a fixed brush whose hash equals a
		/// palette brush's replaces it. Returns null when nothing matches.
		/// </summary>
		public EEBrush GetBrush(int brushHash)
		{
			EEBrush rez = null;
			
			Palettes.Do(palette =>
			{
				palette.Views.Do(brush =>
				{
					if (brush.Hash == brushHash) rez = brush;
				});
			});
			
			new List<EEBrush>()
			{
				BrushFallback,
				SmallCloud,
				MediumCloud,
				BigCloud,
				DynamiteGizmos,
				Dynamite,
				ChargeableDynamiteGizmos,
				ChargeableDynamite
			}.Do(brush =>
			{
				if (brush.Hash == brushHash) rez = brush;
			});
			
			return rez;
		}
	}
}
