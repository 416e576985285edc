/*
 * Editor tool that lets the user mark up to five color-coded groups of grid cells and shows the
 * energy and resource totals of destructible objects inside the active group. Choosing a color
 * loads or creates the matching AnalyzerData entry in the map metadata, and its Selection list is
 * edited in place, so changes are stored in the metadata. Left and right clicks add or remove
 * snapped 4x4 blocks, and Escape empties the group. After each change the cells are redrawn on the
 * gizmos grid, and UpdateTable builds an ExportTable from main-layer objects under the selection
 * and writes per-resource totals into the toolbar.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.ComponentProxy.Common.Text;
using Weldavo.Core.Extensions;
using Expeditions.Map;
using Expeditions.Palette;
using Expeditions.Resources;
using LoadableContent.Expeditions.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Expeditions.Tools
{
	public class Analyzer : EEToolBase
	{
		/// <summary>
		/// The position in this list is the index saved in AnalyzerData.Index, so reordering it
		/// changes which saved selection each color opens.
		/// </summary>
		private static List<Color> Colors = new List<Color>
		{
			Color.blue,
			Color.green,
			Color.magenta,
			Color.red,
			Color.yellow,
		};

		/// <summary>
		/// Static, so shared by every Analyzer instance; each click covers a 4x4 block, snapped by
		/// EEBrush.Snap while _snapping is set.
		/// </summary>
		private static bool _snapping = true;
		private static EEMapObjectSize _size = new EEMapObjectSize(4, 4);

		private Color _selectedColor;

		/// <summary>
		/// Same list object as the chosen AnalyzerData.Selection, and null until a color is chosen,
		/// which is why DrawSelection and UpdateTable check for null.
		/// </summary>
		private List<GridPosition> _selection;
		
		private List<GridPosition> Selection
		{
			get => _selection;
			set => _selection = value;
		}

		private void ClearDrawBrush()
		{
			Editor.MapView.Map.View.GizmosGrid.CleanMatrix();
		}

		public override void Initialize()
		{
			base.Initialize();

			Editor.Menu.AnalyzerToolbar.gameObject.SetActive(true);

			ToggleGroup colorsToggleGroup = Editor.Menu.AnalyzerToolbar.ColorsView.GetComponent<ToggleGroup>();

			// One toggle per color; the lambda captures i, so switching a toggle on opens the
			// saved selection for that index.
			Editor.Menu.AnalyzerToolbar.ColorsView.Set(Colors, (color, i, view) =>
			{
				view.GetComponent<Image>().color = color;

				Toggle.ToggleEvent onValueChangedEvent = new Toggle.ToggleEvent();
				
				onValueChangedEvent.AddListener(isOn =>
				{
					if (isOn)
					{
						SetSelectedColor(i);
					}
				});
				
				Toggle toggle = view.GetComponentInChildren<Toggle>();
				toggle.group = colorsToggleGroup;
				// A fresh event replaces the toggle's previous one, so only this listener reacts
				// to it.
				toggle.onValueChanged = onValueChangedEvent;
			});
			
			// Switching the first toggle on raises its value-changed event, which runs
			// SetSelectedColor(0) with the first color.
			Editor.Menu.AnalyzerToolbar.ColorsView.Instances[0].GetComponent<Toggle>().isOn = true;
			
			UpdateTable();
		}
		
		private void SetSelectedColor(int colorIndex)
		{
			_selectedColor = Colors[colorIndex];

			// At most one entry per index is created here: a missing index gets an empty list that
			// is added to the metadata.
			EEMapMetaData.AnalyzerData selectionInIndex = Editor.MapView.Map.MetaData.Analyzer.Find(d => d.Index == colorIndex);

			if (selectionInIndex == null)
			{
				EEMapMetaData.AnalyzerData newAnalyzerData = new EEMapMetaData.AnalyzerData()
				{
					Index = colorIndex,
					Selection = new List<GridPosition>(),
				};

				Editor.MapView.Map.MetaData.Analyzer.Add(newAnalyzerData);
				
				selectionInIndex = newAnalyzerData;
			}

			Selection = selectionInIndex.Selection;
			
			// If any stored cell falls outside the current grid, the whole group is emptied rather
			// than trimmed.
			if (Selection.Any(position => Editor.MapView.Map.Data.GridData.IsOut(position)))
			{
				ClearSelectionData();
			}

			UpdateTable();
			DrawSelection();
		}

		private void DrawSelection()
		{
			if (Selection == null)
			{
				return;
			}
			
			// The gizmos grid is built only when Space is first pressed in EEEditor, so drawing
			// waits until then.
			if (!Editor.MapView.Map.View.GizmosGrid.IsInitialized)
			{
				return;
			}

			// Wiping first makes cells removed from the selection disappear.
			Editor.MapView.Map.View.GizmosGrid.CleanMatrix();

			foreach (GridPosition position in Selection)
			{
				Editor.MapView.Map.View.GizmosGrid.SetColor(position, _selectedColor);
			}
		}

		private void ClearSelectionData()
		{
			Selection.Clear();
		}

		public override void OnDeselectTool()
		{
			base.OnDeselectTool();
			Editor.Menu.AnalyzerToolbar.gameObject.SetActive(false);
			ClearDrawBrush();
		}

		public override void UpdateTool()
		{
			base.UpdateTool();

			if (Editor.ExpeditionsEditorCamera.LeftEntered != null)
			{
				GridPosition gridPosition = Editor.ExpeditionsEditorCamera.LeftEntered.ClickedGridElement();

				GridPosition snappedPosition = EEBrush.Snap(_snapping, gridPosition, _size);

				List<GridPosition> snappedPositions = Editor.MapView.Map.Get(snappedPosition, _size, false);
				
				// If any cell of the block is already selected, the whole click is ignored, so
				// blocks never overlap and no cell is listed twice; a 16-cell selection stays at
				// 16.
				if (snappedPositions.Any(gridPosition1 => Selection.Contains(gridPosition1)))
				{
					return;
				}
				
				Selection.AddRange(snappedPositions);

				DrawSelection();
				UpdateTable();
			}
			else if (Editor.ExpeditionsEditorCamera.RightEntered != null)
			{
				GridPosition gridPosition = Editor.ExpeditionsEditorCamera.RightEntered.ClickedGridElement();

				GridPosition snappedPosition = EEBrush.Snap(_snapping, gridPosition, _size);

				List<GridPosition> snappedPositions = Editor.MapView.Map.Get(snappedPosition, _size, false);
				
				// Cells of the block that were never selected are ignored by List.Remove.
				foreach (GridPosition position in snappedPositions)
				{
					Selection.Remove(position);
				}
				
				DrawSelection();
				UpdateTable();
			}
			
			// Clears the gizmos rather than redrawing, then empties the current group's list,
			// which also empties it in the metadata.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				ClearDrawBrush();
				ClearSelectionData();
				UpdateTable();
			}
		}
		
		/// <summary>
		/// Sets which resources get a row in the toolbar table, and in what order.
		/// </summary>
		private List<ExpeditionResource> _resourcesToAnalyze = new List<ExpeditionResource>
		{
			ExpeditionResource.Energy,
			ExpeditionResource.Leafs,
			ExpeditionResource.Rocks,
			ExpeditionResource.Fruits,
			ExpeditionResource.Berries,
			ExpeditionResource.Crystal,
			ExpeditionResource.Wooden,
		};
		
		private void UpdateTable()
		{
			if (Selection == null)
			{
				return;
			}

			ExportTable table = GetResources();
			Editor.Menu.AnalyzerToolbar.GeneratedTable = table;
			
			// The Energy row sums Energy over every element; each other row sums ResourcesCount of
			// elements whose resource matches, so two Rocks elements with 3 and 5 show "Rocks: 8".
			Editor.Menu.AnalyzerToolbar.View.Set(_resourcesToAnalyze, ((model, i, view) =>
			{
				TextComponent textComponent = view.GetComponent<TextComponent>();
				
				if (model == ExpeditionResource.Energy)
				{
					textComponent.text = $"{model}: {table.List.Sum(element => element.Energy)}";
					return;
				}
				
				textComponent.text = $"{model}: {table.List.Where(element => element.Resource == model).Sum(element => element.ResourcesCount)}";
			}));
		}

		private ExportTable GetResources()
		{
			List<EEMapObject> objects = new List<EEMapObject>();

			EEMapObject[,] layer = Editor.MapView.Map.GetLayer(MapLayer.Main);

			foreach (GridPosition position in Selection)
			{
				EEMapObject mapObject = layer.Get(position);
				
				if (mapObject == null)
				{
					continue;
				}

				// An object covering several selected cells is met once per cell; this check keeps
				// it to one entry.
				if (objects.Contains(mapObject))
				{
					continue;
				}
				
				ObjectSpecificType brush = mapObject.Specific;
				
				// Chest and Decoration objects pass here too, but Append adds nothing for them, so
				// only destructibles reach the totals.
				switch (brush)
				{
					case ObjectSpecificType.Chest:
					case ObjectSpecificType.Decoration:
					case ObjectSpecificType.Destructible:
						objects.Add(mapObject);
						break;
				}
			}
			
			ExportTable exportTable = new ExportTable(Editor.MapView.MapResources, Editor.MapView.Map.PaletteTable);
			
			foreach (EEMapObject mapObject in objects)
			{
				exportTable.Append(mapObject);
			}

			return exportTable;
		}
		
		/// <summary>
		/// Groups objects into one Element per brush; the finished table is also handed to the
		/// toolbar as GeneratedTable.
		/// </summary>
		public class ExportTable
		{
			public readonly EEMapResources MapResources;
			private EEPaletteTable _paletteTable;
			
			public List<Element> List = new List<Element>();

			public ExportTable(EEMapResources mapResources, EEPaletteTable paletteTable)
			{
				_paletteTable = paletteTable;
				MapResources = mapResources;
			}

			public void Append(EEMapObject mapObject)
			{
				switch (mapObject.Specific)
				{
					case ObjectSpecificType.Destructible:
					{
						AppendDestructible(mapObject);
						break;
					}
					case ObjectSpecificType.Chest:
					case ObjectSpecificType.Decoration:
					case ObjectSpecificType.Building:
					case ObjectSpecificType.Blocker:
					case ObjectSpecificType.BlockingBuilding:
					case ObjectSpecificType.NPC:
					case ObjectSpecificType.Ground:
					case ObjectSpecificType.Water:
					case ObjectSpecificType.Cloud:
					case ObjectSpecificType.Overlay:
					case ObjectSpecificType.Dynamite:
						break;

					default:
						// Any specific type not listed above throws, so a new ObjectSpecificType
						// value needs a case here.
						throw new ArgumentOutOfRangeException();
				}
			}

			private void AppendDestructible(EEMapObject mapObject)
			{
				// Drop data and brush are both found by the same brush hash; without drop data the
				// object is logged and skipped.
				DestructibleObjectsTable.Element data = MapResources.Destructible.Get(mapObject.GetBrushHash(true));

				EEBrush brush = _paletteTable.GetBrush(mapObject.GetBrushHash(true));

				if (data == null)
				{
					Debug.LogError($"DestructibleObjectsTable: there is not drop data for {brush}");

					return;
				}
				
				// The row takes its resource from the first object of that brush; later objects of
				// the brush only add counts to it.
				Element element = GetOrAdd(brush, data.DropMinimum.Type);

				element.Count++;
				element.Energy += data.Energy;
				// Both the minimum and the maximum drop counts are added: a drop of 2 to 5 adds 7
				// per object.
				element.ResourcesCount += data.DropMinimum.Count;
				element.ResourcesCount += data.DropMaximum.Count;
			}

			private Element GetOrAdd(EEBrush brush, ExpeditionResource resource)
			{
				// Rows are matched by brush alone, not by resource.
				Element element = List.Find(element1 => element1.Brush == brush);

				if (element == null)
				{
					element = new Element
					{
						Brush = brush,
						Count = 0,
						Energy = 0,
						Resource = resource,
						ResourcesCount = 0,
					};
					
					List.Add(element);
				}

				return element;
			}

			public class Element
			{
				public EEBrush Brush;
				public int Count;
				public ExpeditionResource Resource;
				public int ResourcesCount;

				public int Energy;
			}
		}
	}
}
