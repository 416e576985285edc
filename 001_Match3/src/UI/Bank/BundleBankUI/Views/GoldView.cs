/*
 * Shows a simple ruby tile: the count as text, the price on the button, and the click action
 * stored through ViewBase.
 */
using System;
using Weldavo.Core.ComponentProxy.Common.Buttons;
using TMPro;

namespace UI.Bank.BundleBankUI.Views {
    public class GoldView : ViewBase {
        public TextMeshProUGUI Count;
        public ButtonComponentProxy Button;
        private Action _onClick;

        public void Initialize(Models.GoldModel model) {
            Count.text = model.Count.ToString();
            Button.text = model.ButtonText;
            SetClickCallback(model.OnClick);
        }
    }
}
