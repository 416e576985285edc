/*
 * Declares the two tournament kinds: Bonuses is zero and Color is one.
 */
namespace Offers
{
    public enum TournamentTypes
    {
        Bonuses = 0,
        Color = 1
    }
}
