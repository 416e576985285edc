/*
 * Immutable pair of an offer type and a price, with string constants for the known type values.
 * Price defaults to 0 when omitted. Type is stored as given, so strings outside the listed
 * constants are accepted too.
 */
using Match3;

namespace Analytics.Models
{
  public class OfferAnalyticsModel {
    public const string TOURNAMENT = "TOURNAMENT";

    public const string BALLOON_USUAL = "BALLOON_USUAL";
    public const string BALLOON_PREMIUM = "BALLOON_PREMIUM";
    public const string FORTUNE_WHEEL = "FORTUNE_WHEEL";
    public const string STORY = "STORY";
    public const string PUZZLE = "PUZZLE";
    public const string CRYPTEX = "CRYPTEX";
    public const string MAGIC_POUCH = "MAGIC_POUCH";
    public const string REGULAR_OFFER = "REGULAR_OFFER";
    public const string EXPEDITION_EVENT = "EXPEDITION_EVENT";

    public readonly string Type;
    public readonly int Price;

    public OfferAnalyticsModel(string type, int price = 0)
    {
      Type = type;
      Price = price;
    }
  }
}
