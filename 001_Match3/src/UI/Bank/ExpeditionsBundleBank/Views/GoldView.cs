/*
 * Card for a single gold pack in the simple bundle list. It shows the amount, writes the same
 * ButtonText to the button and to the price label, and stores the click callback on ViewBase.
 */
using Weldavo.Core.ComponentProxy.Common.Buttons;
using TMPro;
using UI.Bank.BundleBankUI.Models;
using UnityEngine;

namespace UI.Bank.ExpeditionsBundleBank.Views
{
    public class GoldView : ViewBase
    {
        public TextMeshProUGUI Count;
        public ButtonComponentProxy Button;
        public TextMeshProUGUI Price;
        
        public override object AssetKey { get; set; }
        private System.Action _onClick;
        public override void Initialize(object model)
        {
            var data = model as GoldModel;
            Count.text = data.Count.ToString();
            // Button and Price are optional references; each one is written only if it is
            // assigned.
            if (Button != null)
            {
                Button.text = data.ButtonText;
            }

            if (Price != null)
            {
                Price.text = data.ButtonText;
            }
            SetClickCallback(data.OnClick);
        }
    }
}
