/*
 * Serializable base for simple bank entries; adds no members.
 */
namespace UI.Bank.BundleBankUI.Models
{
    [System.Serializable]
    public class SimpleBundleModel : BundleElementBankModel
    {
        
    }
}
