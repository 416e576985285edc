/*
 * Toolbar button that carries a palette and forwards right clicks to OnRightClick, which the
 * toolbar assigns; other mouse buttons are ignored here.
 */
using System;
using Expeditions.Palette;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Expeditions.EditorMenu.Palette
{
	public class EEPaletteToolbarButton : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
	{
		public EEPalette Palette;

		public Action<EEPaletteToolbarButton> OnRightClick;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Right)
			{
				this.OnRightClick.CallSafe(this);
			}
		}
	}
}
