/*
 * Tournament kinds, bonuses or color, and reward tiers; NONE comes first, so it is the default
 * reward value.
 */
namespace LoadableContent.TournamentsGD
{
    public enum TournamentTypes
    {
        Bonuses,
        Color
    }

    public enum TournamentRewardTypes
    {
        NONE,
        Gold,
        Silver,
        Bronze,
        Standard,
        Gift,
        Initial
    }
}
