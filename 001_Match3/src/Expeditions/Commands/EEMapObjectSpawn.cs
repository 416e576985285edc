/*
 * Adds an existing map object to the map data and the visual grid, or removes it from both on
 * Undo. Drawing, erasing and moving reuse it.
 */
using Weldavo.Core.Helpers;
using Expeditions.Map;
using Expeditions.Palette;
using UnityEngine;
using UnityEngine.Experimental.U2D.Animation;

namespace Expeditions.Commands
{
	public class EEMapObjectSpawn : EECommand
	{
		private EEMapObject _mapObject;

		public void Set(EEMapObject mapObject)
		{
			_mapObject = mapObject;
		}

		public override void Do()
		{
			Map.Place(_mapObject);
			// The brush is looked up in the palette table by the object's brush hash to get its
			// view prefab.
			EEBrush brush = Map.PaletteTable.GetBrush(_mapObject.GetBrushHash());
			GameObject prefab = brush.GetView();
			GameObject val = MapTools.CreateBrushView(prefab, brush);
			Map.View.Grid.Set(_mapObject, _mapObject.Position, val);
			if (_mapObject.MapLayer == MapLayer.Main || _mapObject.MapLayer == MapLayer.Hidden)
			{
				TEMP_DISABLE_HARD_STUFF(_mapObject, val);
			}
		}

		public static void TEMP_DISABLE_HARD_STUFF(EEMapObject mapObject, GameObject go)
		{
			// Only in play mode, and only for non-NPC objects, are animators, particle systems,
			// sprite skins and colliders stripped from the view and its children.
			if (Application.isPlaying && mapObject.Specific != ObjectSpecificType.NPC)
			{
				Destroy<Animator>(go);
				Destroy<ParticleSystem>(go);
				Destroy<SpriteSkin>(go);
				Destroy<Collider>(go);
			}
		}

		private static void Destroy<T>(GameObject go) where T : Component
		{
			T[] componentsInChildren = go.GetComponentsInChildren<T>();
			foreach (T val in componentsInChildren)
			{
				Object.Destroy((Object)(object)val);
			}
		}

		public override void Undo()
		{
			// The view is destroyed before its grid slot is cleaned and the object despawned.
			Map.View.Grid.Get(_mapObject).gameObject.SafeDestroy();
			Map.View.Grid.CleanLayer(_mapObject);
			Map.Despawn(_mapObject);
		}

		public override bool IsValid()
		{
			return _mapObject != null;
		}
	}
}
