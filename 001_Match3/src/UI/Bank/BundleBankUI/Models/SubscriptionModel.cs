/*
 * Bank subscription entry that only adds a button label.
 */
namespace UI.Bank.BundleBankUI.Models
{
    public class SubscriptionModel : BundleElementBankModel
    {
        public string ButtonText;
    }

}
