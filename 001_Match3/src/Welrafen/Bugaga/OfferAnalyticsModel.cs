/*
 * Describes an offer for analytics as a type string and a price, with the known type values held
 * as constants. Both fields are readonly, so a model cannot change once it is built, and the price
 * defaults to zero.
 */
namespace Welrafen.Bugaga
{
    public class OfferAnalyticsModel
    {
        public const string TOURNAMENT = "TOURNAMENT";
        public const string BALLOON_USUAL = "BALLOON_USUAL";
        public const string BALLOON_PREMIUM = "BALLOON_PREMIUM";
        public const string FORTUNE_WHEEL = "FORTUNE_WHEEL";
        public const string STORY = "STORY";
        public const string Puzzle = "PUZZLE";
        public const string CRYPTEX = "CRYPTEX";
        public const string MAGIC_POUCH = "MAGIC_POUCH";
        public const string REGULAR_OFFER = "REGULAR_OFFER";
        /// <summary>
        /// Unlike the upper-case type names above, these four values use a dotted key form.
        /// </summary>
        public const string STARTER_OFFER = "converting_offer.starter_pack";
        public const string CONVERTING_OFFER_25 = "converting_offer.offer_1";
        public const string CONVERTING_OFFER_50 = "converting_offer.offer_2";
        public const string CONVERTING_OFFER_75 = "converting_offer.offer_3";

        public readonly string type;
        public readonly int price;

        public OfferAnalyticsModel(string type, int price = 0)
        {
            this.type = type;
            this.price = price;
        }
    }
}
