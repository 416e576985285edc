/*
 * The static strings are fixed category, source and modifier labels. Each instance is the
 * statistics record carried by a purchase: PurchaseInfoBase fills item, ruby and value from the
 * template, and its subclasses set category, discount and the offer fields.
 */
using Welrafen.MCMU.GD;

namespace Welrafen.MCMU.Managers.InApp
{
    public class InAppProductStatisticInfo
    {
        public static string BANK = "bank";
        public static string EXPEDITION_BANK = "expedition_bank";
        public static string PROMO = "promo";
        public static string OFFER = "offer";
        public static string SUBSCRIPTION = "subscription";
        public static string SO = "so";
        public static string UP = "up";
        public static string RO = "ro";
        public static string CP = "cp";

        public static string SOURCE_NEED_MORE = "need_more";
        public static string SOURCE_WANT_MORE = "want_more";

        public static string NONE = "none";

        public static string MULT = "mult";
        public static string MULT_RAND = "rand";
        public static string SUM = "sum_";
        public static string AVG = "avg_";
        public static string RAND = "rand_";

        /// <summary>
        /// This object is passed to JsonHelper.SerializeToString as the productID entry of purchase
        /// verification data, so these field names shape that request.
        /// </summary>
        public string category;
        public string item;
        public string segment;
        public string position;
        public string modifier;

        public int discount;
        public int modifier_value;
        public int ruby;
        public int value;

        public int last_chance;

    }


}
