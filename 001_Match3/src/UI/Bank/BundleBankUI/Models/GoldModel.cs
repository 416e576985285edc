/*
 * Serializable bank entry adding a count and button label.
 */
namespace UI.Bank.BundleBankUI.Models
{
    [System.Serializable]
    public class GoldModel : SimpleBundleModel
    {
        public int Count;
        public string ButtonText;
    }

}
