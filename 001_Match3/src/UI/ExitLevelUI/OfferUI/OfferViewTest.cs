/*
 * Inspector buttons that push the serialized Data into View, or clear it, for manual checks.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.ExitLevelUI.OfferUI
{
	public class OfferViewTest : MonoBehaviour
	{
		public OfferView View;
		public OfferModel Data;

		[Button]
		public void Test()
		{
			View.Set(Data);
		}

		[Button]
		public void Clear()
		{
			View.Clear();
		}
	}
}
