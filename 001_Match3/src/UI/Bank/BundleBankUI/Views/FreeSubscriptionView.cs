/*
 * Shows the free-subscription tile by setting its click action and filling two localized texts,
 * one with the daily ruby count and one with the weekly price string.
 */
using Weldavo.Core.ComponentProxy.Common.Text;

namespace UI.Bank.BundleBankUI.Views {
    public class FreeSubscriptionView : ViewBase {
        public LocalizedTextModule InfoRubyLocalizer;
        public LocalizedTextModule InfoLocalizer;
        
        public void Initialize(Models.FreeSubscriptionModel model) {
            SetClickCallback(model.OnClick);
            
            InfoRubyLocalizer.SetKeyParamsAndUpdate(model.RubyEveryDay.ToString());
            InfoLocalizer.SetKeyParamsAndUpdate(model.PricePerWeek);
        }
    }
}
