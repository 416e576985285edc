/*
 * Declares the tournament reward kinds, with NONE as the zero default.
 */
namespace Offers
{
    public enum TournamentRewardTypes
    {
        NONE = 0,
        Gold = 1,
        Silver = 2,
        Bronze = 3,
        Standard = 4,
        Gift = 5,
        Initial = 6
    }
}
