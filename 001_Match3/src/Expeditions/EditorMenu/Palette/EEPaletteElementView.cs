/*
 * One palette cell. It holds its brush and UI parts; a right click flips the invisible marker and
 * reports the new state through OnInvisibleChanged.
 */
using System;
using Expeditions.Palette;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Expeditions.EditorMenu.Palette
{
	public class EEPaletteElementView : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
	{
		public Image Icon;

		public Toggle Toggle;

		public EEBrush Model;

		public Image Invisible;

		public Action<EEPaletteElementView, bool> OnInvisibleChanged;

		public GameObject Mirrored;

		public GameObject Flipped;

		public void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Right)
			{
				((Component)(object)Invisible).gameObject.SetActive(!((Component)(object)Invisible).gameObject.activeSelf);
				// The reported value is the marker's state after the flip, so true means the brush
				// is now invisible.
				this.OnInvisibleChanged.CallSafe(this, ((Component)(object)Invisible).gameObject.activeSelf);
			}
		}
	}
}
