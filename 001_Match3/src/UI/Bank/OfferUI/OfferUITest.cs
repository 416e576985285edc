/*
 * Test helper whose inspector buttons feed an OfferUI either the serialized test data or generated
 * placeholder entries.
 */
using Weldavo.Core.Extensions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.Bank.OfferUI
{
    public class OfferUITest : MonoBehaviour
    {
        public OfferUI View;
        public OfferModel Data;

        [Button]
        public void Test()
        {
            View.Initialize(Data);
        }

        [Button]
        public void Clear()
        {
            // Builds one non-promo entry per slot with value 20 and icon ids numbered from 1;
            // three slots give icon_crystal1 to icon_crystal3. The background is left null, so the
            // default image shows.
            var list = View.Elements.Select((element, i) => new BankElementModel{CrossedValue = 0, IsPromo = false, NewValue = 0, Value = 20, PriceText = "9.99$", IconId = $"icon_crystal{i+1}"}).ToList();
            var data = new OfferModel(new BankModel{Elements = list});
            View.Initialize(data);
        }
    }
}
