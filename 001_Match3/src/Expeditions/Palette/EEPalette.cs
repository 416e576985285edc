/*
 * Groups brushes into a palette asset with its own hash and a sorting order. UpdateViews, an
 * inspector button, sets every sprite renderer in each brush's view to SortingOrder. Renderers on
 * objects named shadow, in any letter case, get one less, so they draw beneath the rest.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Expeditions.Palette
{
	[CreateAssetMenu(menuName = "#Expeditions/Palette")]
	public class EEPalette : ScriptableObject
	{
		public List<EEBrush> Views;

		public int Hash = -1;

		public int SortingOrder;
		
		[Button]
		public void UpdateViews()
		{
			foreach (var view in Views)
			{
				foreach (var spriteRenderer in view.GetView().GetComponentsInChildren<SpriteRenderer>())
				{
					if (spriteRenderer.gameObject.name.ToLower() == "shadow")
					{
						spriteRenderer.sortingOrder = SortingOrder - 1;
					}
					else
					{
						spriteRenderer.sortingOrder = SortingOrder;
					}
				}
			}
		}
		
		public override int GetHashCode()
		{
			return Hash;
		}

		/// <summary>
		/// Assigns Hash from the base hash only while it is still -1.
		/// </summary>
		[Button]
		void OnValidate()
		{
			if (Hash == -1)
			{
				Hash = base.GetHashCode();
			}
		}
	}
}
