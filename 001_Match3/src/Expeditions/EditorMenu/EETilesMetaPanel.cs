/*
 * Editor panel for choosing which visibility state to paint on tiles and for previewing
 * exploration and cloud coverage on the gizmo grids. Initialize builds one toggle per entry of a
 * fixed table of label, state and color, and the chosen state is kept in the public Current.
 * Exploration and Clouds each clear both gizmo grids and rerun an exploration over all map objects
 * before colorizing.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core;
using Expeditions.Map;
using Expeditions.Map.Clouds;
using Expeditions.Map.Exploration;
using Expeditions.Palette;
using Expeditions.Tools;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Component = UnityEngine.Component;

namespace Expeditions.EditorMenu
{
	public class EETilesMetaPanel : EEEditorElement
	{
		/// <summary>
		/// Reset to None on Initialize, before the first toggle is switched on.
		/// </summary>
		public VisibilityState Current;

		public SimpleListView ListView;

		/// <summary>
		/// Each entry holds a label, the state to select and the toggle color; the first entry is
		/// selected at start.
		/// </summary>
		private List<Tuple<string, VisibilityState, Color>> _tuples = new List<Tuple<string, VisibilityState, Color>>
		{
			new Tuple<string, VisibilityState, Color>("Default", VisibilityState.None, Color.white),
			new Tuple<string, VisibilityState, Color>("Clouds", VisibilityState.Hidden, Color.red),
			new Tuple<string, VisibilityState, Color>("No Clouds", VisibilityState.NoClouds, Color.magenta),
			new Tuple<string, VisibilityState, Color>("Disabled", VisibilityState.Visible, Color.green),
			new Tuple<string, VisibilityState, Color>("Start Position", VisibilityState.StartPosition, Color.blue)
		};

		public override void Initialize(EEEditor editor)
		{
			base.Initialize(editor);
			base.gameObject.SetActive(value: false);
			Current = VisibilityState.None;
			((Component)((ListView<Transform>)(object)ListView).ElementSource).gameObject.SetActive(value: false);
			((ListView<Transform>)(object)ListView).Set(_tuples, delegate(Tuple<string, VisibilityState, Color> tuple, int i, Transform view)
			{
				((Component)view).gameObject.SetActive(value: true);
				((Component)view).GetComponentInChildren<TextMeshProUGUI>().text = tuple.Item1;
				Toggle componentInChildren = ((Component)view).GetComponentInChildren<Toggle>();
				// A fresh event drops any listeners already on the toggle, so only this one
				// remains.
				componentInChildren.onValueChanged = new Toggle.ToggleEvent();
				componentInChildren.onValueChanged.AddListener(delegate(bool isOn)
				{
					// Turning a toggle off never changes Current.
					if (isOn)
					{
						Set(tuple.Item2);
					}
				});
				((Graphic)((Component)componentInChildren).GetComponent<Image>()).color = tuple.Item3;
				// Switching the first toggle on fires the listener, which selects None.
				if (i == 0)
				{
					componentInChildren.isOn = true;
				}
			});
		}

		private void Set(VisibilityState state)
		{
			Debug.Log((object)$"Set VisibilityState: {state}");
			Current = state;
		}

		[UIAction]
		public void Exploration()
		{
			base.Editor.MapView.GizmosGrid.CleanMatrix();
			base.Editor.MapView.GizmosGridBig.CleanMatrix();
			Exploration exploration = new Exploration(base.Editor.MapView.Map, base.Editor.MapView.Map.Data.Objects, new SimpleExplorationVisibility());
			exploration.Execute();
			exploration.Colorize(base.Editor.MapView.GizmosGridBig);
			// After the exploration colors the big grid, the footprint of every Main layer object
			// is marked Unavailable on the small grid.
			foreach (EEMapObject datum in base.Editor.MapView.Map.Data.Objects)
			{
				if (datum.MapLayer == MapLayer.Main)
				{
					EEBrush brush = base.Editor.MapView.Map.PaletteTable.GetBrush(datum.GetBrushHash());
					foreach (GridPosition item in base.Editor.MapView.Map.Get(datum.Position, brush, checkSize: false))
					{
						base.Editor.MapView.GizmosGrid.SetState(item, GridElementState.Unavailable);
					}
				}
			}
		}

		[UIAction]
		public void Clouds()
		{
			base.Editor.MapView.GizmosGrid.CleanMatrix();
			base.Editor.MapView.GizmosGridBig.CleanMatrix();
			Exploration exploration = new Exploration(base.Editor.MapView.Map, base.Editor.MapView.Map.Data.Objects, new SimpleExplorationVisibility());
			exploration.Execute();
			// The cloud mask comes from the exploration result and the map's stored cloud random
			// data.
			CloudsMask cloudsMask = new CloudsMask(exploration, base.Editor.MapView.Map.Data.CloudsRandom);
			cloudsMask.Execute();
			cloudsMask.Colorize(base.Editor.MapView.GizmosGrid);
		}
	}
}
