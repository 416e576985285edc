/*
 * Turns the active toggle in a group into an editor tool by parsing the toggle's object name as a
 * tool enum value.
 */
using System;
using Weldavo.Core.Extensions;
using Expeditions.Tools;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Expeditions.EditorMenu
{
	public class EEToolsToolbar : EEEditorElement
	{
		public ToggleGroup ToggleGroup;

		private string _current;

		[UIAction]
		public void OnToggleGroup()
		{
			string text = Active();
			// Repeated notifications for the same toggle are ignored.
			if (!(_current == text))
			{
				_current = text;
				SetTool(text);
			}
		}

		private string Active()
		{
			Toggle val = ToggleGroup.ActiveToggles().First((Toggle toggle) => toggle.isOn);
			if ((Object)(object)val != (Object)null)
			{
				return ((Object)val).name;
			}
			return "None";
		}

		public void SetTool(string t)
		{
			// Enum.Parse throws if the name matches no tool value.
			EETool eETool = (EETool)(object)Enum.Parse(typeof(EETool), t);
			base.Editor.SetTool(eETool);
			Debug.Log((object)$"Set tool: {eETool}");
		}
	}
}
