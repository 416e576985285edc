/*
 * Point triggers, numbered implicitly from zero, so the default is EveryWin.
 */
namespace Welrafen.MCMU.Managers.OfferManager.PointsTrigger
{
    public enum Trigger
    {
        EveryWin,
        CompleteHouse,
        LocalHouseLevelEquals
    }
}
