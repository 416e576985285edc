/*
 * Scene element pairing one StandardOffer kind with its text label.
 */
using Welrafen.MCMU.GD;
using TMPro;
using UnityEngine;

namespace UI.ExitLevelUI.OfferUI
{
	public class OfferElementView : MonoBehaviour
	{
		public StandardOffer Type;
		public TextMeshProUGUI Text;
	}
}
