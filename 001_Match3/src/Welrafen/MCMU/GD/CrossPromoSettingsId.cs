/*
 * Cross-promo setting ids with explicit values one to six, so reordering keeps each id.
 */
namespace Welrafen.MCMU.GD
{
    public enum CrossPromoSettingsId
    {
        BeginDate = 1,
        EndDate = 2,
        FromLevelIndex = 3,
        Enabled = 4,
        IOSLink = 5,
        AndroidLink = 6
    }
}
