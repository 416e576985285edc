/*
 * Pairs a standard and a full BundleBankModel for one bank view.
 */
namespace UI.Bank.BundleBankUI.Models
{
    public class FullBundleBankModel
    {
        public BundleBankModel Standard;
        public BundleBankModel Full;
    }

}
