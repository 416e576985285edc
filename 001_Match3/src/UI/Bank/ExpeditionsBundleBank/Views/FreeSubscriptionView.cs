/*
 * Card for the free subscription offer. It stores the click callback and fills two localized
 * texts, one with the daily ruby amount and one with the weekly price from FreeSubscriptionModel.
 */
using Weldavo.Core.ComponentProxy.Common.Text;
using UI.Bank.BundleBankUI.Models;
using UnityEngine;

namespace UI.Bank.ExpeditionsBundleBank.Views
{
    public class FreeSubscriptionView : ViewBase
    {
        public LocalizedTextModule InfoRubyLocalizer;
        public LocalizedTextModule InfoLocalizer;
        public override object AssetKey { get; set; }

        public override void Initialize(object model)
        {
            var data = model as FreeSubscriptionModel;
            SetClickCallback(data.OnClick);
            InfoRubyLocalizer.SetKeyParamsAndUpdate(data.RubyEveryDay.ToString());
            InfoLocalizer.SetKeyParamsAndUpdate(data.PricePerWeek);
        }
    }
}
