/*
 * Serializable holder of the offer kind that OfferView shows.
 */
using System;
using Welrafen.MCMU.GD;

namespace UI.ExitLevelUI.OfferUI
{
	[Serializable]
	public class OfferModel
	{
		public StandardOffer Type;
	}
}
