/*
 * Serializable data for one bank bundle: title, icon id, count, offer type, contained items and
 * button text. A separate free-subscription entry holds a daily ruby amount and a weekly price
 * string.
 */
using System.Collections.Generic;
using Welrafen.MCMU.GD;

namespace UI.Bank.BundleBankUI.Models
{
    [System.Serializable]
    public class BundleModel : BundleElementBankModel
    {
        public string Title;
        public string IconId;
        public int Count;
        public BankOfferType OfferType;
        public List<BundleItemModel> Items;
        public string ButtonText;
    }
    /// <summary>
    /// Not marked serializable; its two fields are readonly and can only be set through the
    /// constructor.
    /// </summary>
    public class FreeSubscriptionModel : BundleElementBankModel
    {
        public readonly int RubyEveryDay;
        public readonly string PricePerWeek;

        public FreeSubscriptionModel(int rubyEveryDay, string pricePerWeek)
        {
            this.RubyEveryDay = rubyEveryDay;
            this.PricePerWeek = pricePerWeek;
        }
    }

}
