/*
 * Central editor controller: Update runs global hotkeys (F1 recenters the camera, Shift+Z/Y undo
 * and redo, Space toggles the gizmo grids and builds them on first use), then passes the frame to
 * the selected tool unless the menu blocks input. GetTool creates tools from EETool values, and
 * SetTool deselects the old tool before wiring Editor into the new one and calling Initialize.
 * Load drops the current tool before rebuilding the map view. The class also keeps a list of
 * brushes whose objects are shown dimmed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Expeditions.Camera;
using Expeditions.Commands;
using Expeditions.EditorMenu;
using Expeditions.Map;
using Expeditions.Palette;
using Expeditions.Resources;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Expeditions.Tools
{
	public class EEEditor
	{
		public EEToolBase SelectedTool;
		public ExpeditionsEditorCamera ExpeditionsEditorCamera;
		public EEMapHolder MapView;

		public EEEditorMenu Menu;

		private readonly List<EEBrush> InvisibleBrushes = new List<EEBrush>();

		public void Update()
		{
			if (!Application.isFocused)
			{
				return;
			}
			
			if (Input.GetKeyDown(KeyCode.F1))
			{
				ExpeditionsEditorCamera.transform.SetXY(Vector3.zero);
			}
 
			// Only the left Shift key enables undo and redo.
			if (Input.GetKey(KeyCode.LeftShift))
			{
				if (Input.GetKeyDown(KeyCode.Z))
				{
					MapView.CommandProcessor.UndoCommand();
				}
				else if (Input.GetKeyDown(KeyCode.Y))
				{
					MapView.CommandProcessor.RedoCommand();
				}
			}

			if (Input.GetKeyDown(KeyCode.Space))
			{
				bool show = !MapView.GizmosGrid.gameObject.activeSelf;

				// On the first press the grids are built and always shown, whatever their active
				// state was.
				if (!MapView.GizmosGrid.IsInitialized)
				{
					show = true;
					EEMapData eeMapData = MapView.Map.Data;
					MapView.InitGizmosGrids(eeMapData);
				}
				
				MapView.GizmosGrid.gameObject.SetActive(show);
				MapView.GizmosGridBig.gameObject.SetActive(show);
			}
			
			// The hotkeys above still run while the UI blocks input; only the tool update is
			// skipped.
			if (UiManager.IsBlocked(Menu))
			{
				return;
			}
			
			SelectedTool?.UpdateTool();
		}

		public EEToolBase GetTool(EETool tool)
		{
			switch (tool)
			{
				case EETool.None:
				{
					return null;
				}
				case EETool.Brush:
				{
					return new Brush(Menu.PaletteToolbar.ActiveBrush());
				}
				case EETool.Analyzer:
				{
					return new Analyzer();
				}
				case EETool.Mover:
				{
					return new Tools.Mover();
				}
				case EETool.HiddenVisual:
				{
					return new HiddenVisual();
				}
				case EETool.ObjectSettings:
				{
					return new ObjectSettingsTool();
				}
				case EETool.Settings:
				{
					return new SettingsTool();
				}
				case EETool.TilesMeta:
				{
					return new TilesMeta();
				}
				default:
				{
					throw new ArgumentOutOfRangeException(nameof(tool), tool, null);
				}
			}
		}

		public void SetTool(EETool toolType)
		{
			// Without a loaded map the request is ignored and the current tool stays.
			if (MapView.Map == null)
			{
				return;
			}
			EEToolBase tool = GetTool(toolType);
			
			SetTool(tool);
		}
		
		public void SetTool(EEToolBase tool)
		{
			if (SelectedTool != null)
			{
				Deselect(SelectedTool);
				SelectedTool = null;
			}

			SelectedTool = tool;
			
			if (tool != null)
			{
				// Editor is set before Initialize because tools read Editor there.
				tool.Editor = this;
				tool.Initialize();
			}
		}

		private void Deselect(EEToolBase tool)
		{
			tool.OnDeselectTool();
		}

		public void Load(EEMapData data, EEMapMetaData metaData)
		{
			// The cast picks the EEToolBase overload; null deselects the current tool without
			// choosing another.
			SetTool((EEToolBase) null);
			
			Stopwatch time = Stopwatch.StartNew();
			
			MapView.Init(data, metaData);
			MapView.Load(data);
			
			time.Stop();

			Debug.Log($"Level loading time: {time.Elapsed.TotalSeconds}");
		}

		public string GetFileName()
		{
			return "Level";
		}

		public string GetFilePath()
		{
			return "";
		}

		public void AddInvisibleBrush(EEBrush brush)
		{
			// A brush already in the list is ignored, so each brush appears at most once.
			if (IsBrushInvisible(brush))
			{
				return;
			}
			
			InvisibleBrushes.Add(brush);

			SetObjectsVisibility(brush, false);
		}
		
		public void RemoveInvisibleBrush(EEBrush brush)
		{
			if (!IsBrushInvisible(brush))
			{
				return;
			}
			
			InvisibleBrushes.Remove(brush);

			SetObjectsVisibility(brush, true);
		}

		private void SetObjectsVisibility(EEBrush brush, bool isVisible)
		{
			// Objects are matched by GetBrushHash(false) against the brush hash; dimming sets 20%
			// alpha white, and restoring sets plain white, which replaces any earlier tint.
			MapView.Map.Data.Objects.Where(a => a.GetBrushHash(false) == brush.Hash)
				.ToList()
				.Do(obj =>
				{
					MapView.Grid.Get(obj).GetComponentsInChildren<SpriteRenderer>().Do(a =>
					{
						a.color = isVisible
							? Color.white
							: new Color(1, 1, 1, 0.2f);
					});
				});
		}

		public bool IsBrushInvisible(EEBrush brush)
		{
			return InvisibleBrushes.Contains(brush);
		}
	}
}
