/*
 * Owns the expedition map's scene-side pieces and rebuilds them from JSON. Load reads the level
 * text from MapResources, deserializes it and passes it to Init. Init clears the grids, builds a
 * new palette table, sets each object's map layer from its brush, and then creates the map and a
 * command processor over it. Load then bounds the camera by the resource corner points and
 * switches it to gameplay mode. The static JSON helpers log how long each conversion takes.
 * Dispose clears the grids and palette, then the map, and releases the command processor and
 * camera.
 */
using System.Diagnostics;
using Welrafen.Helpers.JSON;
using Expeditions.Camera;
using Expeditions.Commands;
using Expeditions.Palette;
using Expeditions.Resources;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Expeditions.Map
{
	public class EEMapHolder : MonoBehaviour
	{
		public ExpeditionsCameraBehaviour CameraBehaviour;
		public VisualIsometricGrid Grid;
		public GizmosIsometricGrid GizmosGrid;
		public GizmosIsometricGrid GizmosGridBig;

		public EEMapResources MapResources;
		public EEMap Map;
		public EECommandProcessor CommandProcessor;
		public EEPaletteTable EEPaletteTable;

		[Button]
		public void Load()
		{
			var data = DeserializeFromJSON(MapResources.Level.text);

			Init(data);

			// The bounds are lambdas, so the camera reads the corner values each time it asks
			// rather than copying them now.
			CameraBehaviour.Camera.GetMinX = () => MapResources.CameraCornerLB.x;
			CameraBehaviour.Camera.GetMaxX = () => MapResources.CameraCornerRT.x;
			CameraBehaviour.Camera.GetMinY = () => MapResources.CameraCornerLB.y;
			CameraBehaviour.Camera.GetMaxY = () => MapResources.CameraCornerRT.y;

			CameraBehaviour.AsGameplay();
		}

		public static string SerializeToJSON(EEMapData data)
		{
			// StartNew already starts the stopwatch. The elapsed seconds go to the Unity log, and
			// the same pattern repeats in the three helpers below.
			var stopwatch = Stopwatch.StartNew();
			stopwatch.Start();
			var result = JsonHelper.SerializeToString(data, Formatting.None);
			stopwatch.Stop();
			Debug.Log($"map to json time: {stopwatch.Elapsed.TotalSeconds}");
			return result;
		}

		public static string SerializeMetaToJSON(EEMapMetaData data)
		{
			var stopwatch = Stopwatch.StartNew();
			stopwatch.Start();
			var result = JsonHelper.SerializeToString(data, Formatting.None);
			stopwatch.Stop();
			Debug.Log($"map meta to json time: {stopwatch.Elapsed.TotalSeconds}");
			return result;
		}

		public static EEMapData DeserializeFromJSON(string json)
		{
			var stopwatch = Stopwatch.StartNew();
			stopwatch.Start();
			var result = JsonHelper.Deserialize<EEMapData>(json);
			stopwatch.Stop();
			Debug.Log($"json to map time: {stopwatch.Elapsed.TotalSeconds}");
			return result;
		}

		public static EEMapMetaData DeserializeMetaFromJSON(string json)
		{
			var stopwatch = Stopwatch.StartNew();
			stopwatch.Start();
			var result = JsonHelper.Deserialize<EEMapMetaData>(json);
			stopwatch.Stop();
			Debug.Log($"json to map meta time: {stopwatch.Elapsed.TotalSeconds}");
			return result;
		}

		public void InitGizmosGrids(EEMapData data)
		{
			GizmosGrid.Initialize(data.GridData);
			GizmosGrid.GenerateMatrix();
			GizmosGrid.CleanMatrix();

			// The big gizmo grid has one cell per 4x4 block of map cells. Integer division drops
			// remainders, so a 10x9 grid gives a 2x2 big grid.
			GizmosGridBig.Initialize(new GridData(){X = data.GridData.X / 4, Y = data.GridData.Y / 4});
			GizmosGridBig.GenerateMatrix();
			GizmosGridBig.CleanMatrix();
		}

		public void Init(EEMapData data, EEMapMetaData metaData)
		{
			Init(data);
			// MetaData is set after Init because Init replaces Map with a new EEMap.
			Map.MetaData = metaData;
		}

		public void Init(EEMapData data)
		{
			// Clear disposes the previous palette table before a new one is made here.
			Clear();

			EEPaletteTable = new EEPaletteTable(MapResources);
			
			// Each object's MapLayer comes from the brush that its stored, non-virtual hash
			// selects in the new palette. This is done before the EEMap is built from the same
			// data.
			foreach (EEMapObject eeMapObject in data.Objects)
			{
				eeMapObject.MapLayer =
					EEPaletteTable.GetBrush(eeMapObject.GetBrushHash(false)).MapLayer;
			}

			Map = new EEMap(this, data, EEPaletteTable);
			Map.Init();

			// Built after Map.Init, so the processor wraps the initialized map.
			CommandProcessor = new EECommandProcessor(Map);
		}

		public void Clear()
		{
			Grid?.Clear();
			GizmosGrid?.Clear();
			GizmosGridBig?.Clear();

			if (EEPaletteTable != null)
			{
				EEPaletteTable.Dispose();
				EEPaletteTable = null;
			}
		}

		public void Dispose()
		{
			Clear();

			Map?.Clear();

			CommandProcessor?.Dispose();
			CommandProcessor = null;

			MapResources = null;

			CameraBehaviour.Dispose();
		}

		public void Load(EEMapData data)
		{
			// Works on the Map already built by Init, then runs a Sort command over the grid, map
			// and palette through DoHiddenCommand.
			Map.Load();
			CommandProcessor.DoHiddenCommand(new Sort(Grid, Map, Map.PaletteTable));
		}
	}
}
