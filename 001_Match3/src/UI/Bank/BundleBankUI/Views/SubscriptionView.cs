/*
 * Subscription tile whose only behaviour is forwarding its click to the model.
 */
namespace UI.Bank.BundleBankUI.Views {
    public class SubscriptionView : ViewBase {
        public void Initialize(Models.SubscriptionModel model) {
            SetClickCallback(model.OnClick);
        }
    }
}
