/*
 * Inspector buttons for previewing BankUI. Test pushes the serialized model, and Clear builds one
 * placeholder element per existing view element, each worth 20 at "9.99$".
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace UI.Bank.BankUI
{
    public class BankUITest : MonoBehaviour
    {
        public BankUI View;
        public BankModel Data;

        [Button]
        public void Test()
        {
            View.Initialize(Data);
        }

        [Button]
        public void Clear()
        {
            // Icon ids follow the element index from one, so three elements get icon_crystal1 to
            // icon_crystal3.
            List<BankElementModel> elements =
                View.Elements
                    .Select((element, i) => new BankElementModel
                    {
                        CrossedValue = 0,
                        IsPromo = false,
                        NewValue = 0,
                        Value = 20,
                        PriceText = "9.99$",
                        IconId = $"icon_crystal{i + 1}",
                    })
                    .ToList();
            BankModel model = new BankModel
            {
                Elements = elements,
            };
            View.Initialize(model);
        }
    }
}
