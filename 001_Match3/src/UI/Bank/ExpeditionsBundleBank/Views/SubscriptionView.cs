/*
 * Subscription card. The SubscriptionModel overload stores the click callback, while the object
 * overload from ViewBase does nothing, so the callback is set only through the typed call.
 */
using UI.Bank.BundleBankUI.Models;
using UnityEngine;

namespace UI.Bank.ExpeditionsBundleBank.Views
{
    public class SubscriptionView : ViewBase
    {
        public void Initialize(SubscriptionModel model)
        {
            SetClickCallback(model.OnClick);
        }
        
        public override object AssetKey { get; set; }
        public override void Initialize(object model) { }
    }
}
