/*
 * Card that shows no model data and only forwards its click to the callback in MoreOfferModel.
 */
using UI.Bank.BundleBankUI.Models;
using UnityEngine;

namespace UI.Bank.ExpeditionsBundleBank.Views
{
    public class MoreOffersView : ViewBase
    {
        public override object AssetKey { get; set; }
        public override void Initialize(object model)
        {
            var data = model as MoreOfferModel;
            SetClickCallback(data.OnClick);
        }
    }
}
