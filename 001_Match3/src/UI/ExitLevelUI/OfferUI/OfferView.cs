/*
 * Shows only the element whose Type matches the model's offer kind and hides the rest; Clear hides
 * them all.
 */
using Welrafen.MCMU.GD;
using System.Collections.Generic;
using UnityEngine;

namespace UI.ExitLevelUI.OfferUI
{
	public class OfferView : MonoBehaviour
	{
		public List<OfferElementView> Elements = new List<OfferElementView>();

		public void Set(OfferModel model)
		{
			foreach (var element in Elements)
			{
				element.gameObject.SetActive(false);
			}
			// Requires an element for model.Type in Elements. If several elements match, the last
			// one found is returned but all of them are activated.
			var view = Set(model.Type);
			view.gameObject.SetActive(true);
		}

		private OfferElementView Set(StandardOffer offer)
		{
			OfferElementView current = null;
			foreach (var element in Elements)
			{
				if (element.Type == offer)
				{
					current = element;
				}
				element.gameObject.SetActive(element.Type == offer);
			}
			return current;
		}

		public void Clear()
		{
			foreach (var element in Elements)
			{
				element.gameObject.SetActive(false);
			}
		}
	}
}
