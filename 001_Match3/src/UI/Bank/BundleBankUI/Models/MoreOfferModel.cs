/*
 * Serializable bank entry distinguished from SimpleBundleModel only by type.
 */
namespace UI.Bank.BundleBankUI.Models
{
    [System.Serializable]
    public class MoreOfferModel : SimpleBundleModel
    {

    }
}
