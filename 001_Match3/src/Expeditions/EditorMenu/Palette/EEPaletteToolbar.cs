/*
 * Palette toolbar in which each toggle in the group carries a palette. Selecting one fills the
 * element view with that palette's brushes, selects the first brush and switches the editor to the
 * brush tool. Right-clicking a button hides or shows the whole palette's brushes through the
 * editor's invisible-brush set, while right-clicking a single element does the same for one brush.
 */
using System;
using Weldavo.Core.Extensions;
using Expeditions.Palette;
using Expeditions.Tools;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Expeditions.EditorMenu.Palette
{
	public class EEPaletteToolbar : EEEditorElement
	{
		public ToggleGroup ToggleGroup;

		public EEPaletteView View;

		/// <summary>
		/// Shared by all buttons, so right clicks alternate between hide and show no matter which
		/// palette is clicked.
		/// </summary>
		private bool nextRightClickOnPaletteToolbarButtonIsDisable = true;

		private Toggle _current;

		public override void Initialize(EEEditor editor)
		{
			base.Initialize(editor);
			// Fills the view for whichever toggle starts active, before the panel is hidden.
			OnToggleGroup();
			((Component)ToggleGroup).gameObject.GetComponentsInChildren<EEPaletteToolbarButton>(includeInactive: true).Do(delegate(EEPaletteToolbarButton btn)
			{
				btn.OnRightClick = delegate(EEPaletteToolbarButton aBtn)
				{
					aBtn.Palette.Views.Do(delegate(EEBrush a)
					{
						if (nextRightClickOnPaletteToolbarButtonIsDisable)
						{
							Editor.AddInvisibleBrush(a);
						}
						else
						{
							Editor.RemoveInvisibleBrush(a);
						}
					});
					nextRightClickOnPaletteToolbarButtonIsDisable = !nextRightClickOnPaletteToolbarButtonIsDisable;
					// Markers are refreshed only when the clicked palette is the one on screen,
					// since View holds that palette's elements by index.
					if ((Object)(object)((Component)aBtn).GetComponent<Toggle>() == (Object)(object)Active())
					{
						for (int i = 0; i < aBtn.Palette.Views.Count; i++)
						{
							((Component)View[i].Invisible).gameObject.SetActive(Editor.IsBrushInvisible(aBtn.Palette.Views[i]));
						}
					}
				};
			});
			((Component)this).gameObject.SetActive(value: false);
		}

		protected override void OnEnable()
		{
			// Keeps one palette always selected once the panel is shown.
			ToggleGroup.allowSwitchOff = false;
		}

		[UIAction]
		public void OnToggleGroup()
		{
			Toggle val = Active();
			if ((Object)(object)val == (Object)null)
			{
				View.Clear();
				return;
			}
			// Reselecting the current toggle keeps the existing elements and selection.
			if ((Object)(object)_current == (Object)(object)val)
			{
				return;
			}
			_current = val;
			EEPaletteToolbarButton component = ((Component)val).GetComponent<EEPaletteToolbarButton>();
			if ((Object)(object)component == (Object)null)
			{
				return;
			}
			View.Set(component.Palette.Views, new Action<EEBrush, int, EEPaletteElementView>(OnSelect));
			View.Instances.First().Toggle.isOn = true;
			Editor.SetTool(EETool.Brush);
		}

		private void OnSelect(EEBrush model, int i, EEPaletteElementView view)
		{
			view.Model = model;
			view.Icon.sprite = model.GetPreview;
			Vector3 localScale = ((Component)view.Icon).transform.localScale;
			// The sign of X follows the brush's Mirrored flag, and the magnitude keeps the icon's
			// current scale.
			float num = Mathf.Abs(localScale.x) * (float)(model.Mirrored ? (-1) : 1);
			((Component)view.Icon).transform.localScale = new Vector3(num, localScale.y, localScale.z);
			view.Toggle.group = View.ToggleGroup;
			view.Toggle.isOn = false;
			view.Toggle.onValueChanged = new Toggle.ToggleEvent();
			view.Toggle.onValueChanged.AddListener(delegate(bool isOn)
			{
				if (isOn)
				{
					Debug.Log((object)("Selected brush: " + ((Object)model).name));
					Editor.SetTool(EETool.Brush);
				}
			});
			((Component)view.Invisible).gameObject.SetActive(Editor.IsBrushInvisible(model));
			view.OnInvisibleChanged = delegate(EEPaletteElementView aView, bool isInvisible)
			{
				if (isInvisible)
				{
					Editor.AddInvisibleBrush(model);
				}
				else
				{
					Editor.RemoveInvisibleBrush(model);
				}
			};
			view.Mirrored.SetActive(model.Mirrored);
			view.Flipped.SetActive(model.Flipped);
		}

		private Toggle Active()
		{
			return ToggleGroup.ActiveToggles().First((Toggle toggle) => toggle.isOn);
		}

		public EEBrush ActiveBrush()
		{
			return ((Component)View.Instances.First((EEPaletteElementView view) => view.Toggle.isOn)).GetComponent<EEPaletteElementView>()?.Model;
		}
	}
}
